/*
 * Orbits the camera around a target model. init centers the model, sets the orbit distance and
 * zoom range from its bounds, and places the camera. Each LateUpdate then runs the touch or the
 * mouse path. Until the user takes control, the mouse path eases the camera toward initAngle.
 * After that, drags change the yaw and pitch in m_x and m_y, and the scroll wheel changes
 * distance.
 */
using UnityEngine;

public class CameraViewTransform : MonoBehaviour
{
	private Transform target;
	public Vector3 initAngle = new Vector3(30, 40, 0);
	public float xSpeed = 200.0f;
	public float ySpeed = 200.0f;
	float mSpeed = 10f;

	public float yMinLimit = -50f;
	public float yMaxLimit = 50f;
	float distance = 2.0f;
	float minDistance = 2f;
	float maxDistance = 10f;
	public bool needDamping = true;
	float damping = 5.0f;
	float m_x = 0.0f;
	float m_y = 0.0f;
	bool m_isCanCtrl = false;
	Vector3 m_mouseposition = Vector3.zero;

	void Start ()
	{
	}

	public float init(Transform initTarget)
	{

		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		
		Bounds bounds = ToCenter(initTarget, true);
		float maxSize = Mathf.Max(bounds.size.x,bounds.size.y,bounds.size.z);
		// Distance is the largest extent over the tangent of two thirds of the field of view; fov
		// 60 gives tan 40° ≈ 0.84, so a 4-unit model sits about 4.8 units away.
		float disZ = maxSize/Mathf.Tan(Camera.main.fieldOfView/1.5f*Mathf.Deg2Rad);
		distance = disZ;
		// Zoom limits and scroll speed scale with the model: at distance 4.8, zoom stays within
		// 0.96 to 9.6 and moves 2.4 per wheel unit.
		minDistance = distance/5f;
		maxDistance = 2*distance;
		mSpeed = distance/2;
		target = initTarget;
		m_isCanCtrl = false;
		// Snaps into place without damping from the current m_x and m_y; m_isCanCtrl is false, so
		// the mouse path then eases toward initAngle.
		calculatePosByMouse(false);
		return distance;
	}




	void LateUpdate()
	{
			if (target == null)
				return;

			if (Input.GetMouseButtonDown(0))
			{
				m_mouseposition = Input.mousePosition;
			}
            if (Input.touchCount > 0)
			{
				TouchCtrlPos();
			}else{
				MouseCtrlPos();
			}
	}

	void TouchCtrlPos()
	{
		if(m_isCanCtrl)
		{
			calculatePosByTouch(needDamping);
			
		}
		else
		{
			// Control starts from the current angles (pitch as -180..180, so an upward look stays
			// within the limits); later touches add to them, as the mouse does.
			m_x = transform.eulerAngles.y;
			m_y = Mathf.DeltaAngle(0, transform.eulerAngles.x);
			m_isCanCtrl= true;
		}
	}

	void MouseCtrlPos()
	{
		if(m_isCanCtrl)
		{
			calculatePosByMouse(needDamping);
			
		}
		else
		{
            if(Input.GetMouseButton(0)||Input.GetAxis("Mouse ScrollWheel")!=0)
            {
            	m_x = transform.eulerAngles.y;
            	m_y = Mathf.DeltaAngle(0, transform.eulerAngles.x);
            	m_isCanCtrl = true;
            	return;
            }
            else
            {
            	// Yaw is negated, so initAngle.y = 40 turns to 320 degrees.
            	Quaternion initQuat = Quaternion.Euler(initAngle.x,360 - initAngle.y,initAngle.z);
				Vector3 p = initQuat*new Vector3(0,0,-1)*distance +target.position;
            	// Half the usual damping: at 60 fps with damping 5, each frame covers about 4% of
            	// the remaining gap.
            	transform.rotation = Quaternion.Lerp(transform.rotation,initQuat,Time.deltaTime*damping*0.5f);
            	transform.position = Vector3.Lerp(transform.position,p,Time.deltaTime*damping *0.5f);
            	// Easing ends once the camera is within 1 degree of the start rotation.
            	if (Quaternion.Angle(transform.rotation,initQuat) <= 1f)
            	{
            		m_isCanCtrl=true;
            		m_x = transform.eulerAngles.y;
            		m_y = Mathf.DeltaAngle(0, transform.eulerAngles.x);
            	}
            }           
        }
        if(Input.GetAxis("Mouse ScrollWheel")!=0)
        {
        	Debug.Log("Mouse ScrollWheel");
        }

	}

	void calculatePosByMouse(bool damp)
	{
		if(Input.GetMouseButton(0))
		{
			m_mouseposition = Input.mousePosition;
			// A Mouse X of 0.5 turns 0.5 × 200 × 0.02 = 2 degrees; moving the mouse up lowers the
			// pitch, which stays within yMinLimit..yMaxLimit.
			m_x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			
			m_y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
			m_y = ClampAngle(m_y, yMinLimit, yMaxLimit);

		}


		// Wheel forward shrinks the distance whether or not the button is held.
		distance -=Input.GetAxis("Mouse ScrollWheel")*mSpeed;

		distance = Mathf.Clamp(distance, minDistance, maxDistance);
		
		Quaternion rotation = Quaternion.Euler(m_y, m_x, 0);
		Vector3 dir = new Vector3(0, 0, -distance);//相机的距离
		Vector3 position = rotation * dir + target.position;
		
		if (damp)
		{
			// Each frame covers deltaTime × damping of the gap, about 8% at 60 fps.
			transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * damping);
			transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * damping);
		}else{
			transform.rotation = rotation;
			transform.position = position;
		}

		string showMessage = string.Format("calculatePosByMouse,m_x:{0},m_y:{1},rotation:{2},position{3}",m_x,m_y,rotation,position);
		
		Logger.Log(showMessage);
		
	}
		void calculatePosByTouch(bool damp)
	{
			
		// Rotation applies only while GetMouseButton(0) reports pressed; this path has no zoom.
		if(Input.GetMouseButton(0))
		{

			Touch touch = Input.GetTouch(0);

			m_mouseposition = touch.position;
			// Touch deltas are in pixels, so each pixel turns 4 degrees at the default speeds.
			m_x += touch.deltaPosition.x * xSpeed * 0.02f;
			
			m_y -= touch.deltaPosition.y * ySpeed * 0.02f;
			m_y = ClampAngle(m_y, yMinLimit, yMaxLimit);


		}
		Quaternion rotation = Quaternion.Euler(m_y, m_x, 0);
		Vector3 dir = new Vector3(0, 0, -distance);//相机的距离
		Vector3 position = rotation * dir + target.position;
		
		if (damp)
		{

			transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * damping);
			transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * damping);
		}else{
			transform.rotation = rotation;
			transform.position = position;
		}

		string showMessage = string.Format("calculatePosByTouch,m_x:{0},m_y:{1},rotation:{2},position{3}",m_x,m_y,rotation,position);
		
		Logger.Log(showMessage);
		
	}
	/// <summary>
	/// Wraps by one turn only beyond ±360, then clamps; with ±50 limits, 370 becomes 10 and 100
	/// becomes 50.
	/// </summary>
	static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp(angle, min, max);
	}


	public static Bounds ToCenter(Transform parent,bool ajustChild = false)
	{
		// The parent is briefly set to the origin, unrotated and at unit scale, so its own
		// placement is left out of the bounds.
		Vector3 orginPos = parent.position;
		Quaternion orginRot = parent.rotation;
		Vector3 orginScale = parent.localScale;
		parent.position = Vector3.zero;
		parent.rotation = Quaternion.identity;
		parent.localScale = Vector3.one;


		Vector3 center = Vector3.zero;
		Renderer[] renders = parent.GetComponentsInChildren<Renderer>();
		foreach (var child in renders)
		{
			center += child.bounds.center;
		}
		center /= Mathf.Max(renders.Length, 1);

		// Seeding at the mean of the centers adds nothing, since that mean lies inside the union
		// of the boxes.
		Bounds bounds = new Bounds(center,Vector3.zero);

		foreach (var child in renders)
		{
			bounds.Encapsulate(child.bounds);
		}

		parent.position = orginPos;
		parent.rotation = orginRot;
		parent.localScale = orginScale;
		
		// The returned bounds keep the center they had before the children were shifted.
		if(ajustChild)
		{
			foreach (Transform child in parent)
			{
				// The bounds are in the parent's frame, so the shift is too.
				child.localPosition = child.localPosition - bounds.center;
			}
		}

		return bounds;

	}
}
