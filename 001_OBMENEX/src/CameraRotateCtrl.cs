/*
 * Rotates the attached transform either from EasyTouch swipes or from the device gyroscope, and
 * toggles full screen on a double tap. Swipes act only while the gyro flag is off, and Update
 * applies the gyro each frame only while it is on. AttachGyro builds its reference in a fixed
 * order: base orientation, calibration from the current attitude, the camera's current heading,
 * then the reference rotation. Each step reads the fields the earlier ones set.
 */
using UnityEngine;

public class CameraRotateCtrl : MonoBehaviour
{
    private readonly Quaternion baseIdentity = Quaternion.Euler(90, 0, 0);
    private readonly Quaternion landscapeRight = Quaternion.Euler(0, 0, 90);
    private readonly Quaternion landscapeLeft = Quaternion.Euler(0, 0, -90);
    private readonly Quaternion upsideDown = Quaternion.Euler(0, 0, 180);

    private Quaternion cameraBase = Quaternion.identity;
    private Quaternion calibration = Quaternion.identity;
    private Quaternion baseOrientation = Quaternion.Euler(90, 0, 0);
    private Quaternion baseOrientationRotationFix = Quaternion.identity;

    private Quaternion referanceRotation = Quaternion.identity;

    private const float _lowpassfilterfactor = 0.2f; // tweakable
    public float rotationSpeed = 100;
    private bool _gyroenabled;

    public bool GyroEnable
    {
        get
        {
            return _gyroenabled;
        }
        set
        {
            _gyroenabled = value;
        }
    }

    private void Start()
    {
        _gyroenabled = false;
    }

    private void OnEnable()
    {
        // Subscriptions are added here and removed in OnDisable, so a disabled component gets no
        // gesture events.
        EasyTouch.On_Swipe += OnDrag;
        EasyTouch.On_DoubleTap += OnDoubleTap;
    }

    private void OnDisable()
    {
        EasyTouch.On_Swipe -= OnDrag;
        EasyTouch.On_DoubleTap -= OnDoubleTap;
    }

    private void Update()
    {
        if (_gyroenabled)
        {
            GyroRotation();
        }
        else
        {
        }
    }

    public void DetachGyro()
    {
        _gyroenabled = false;
        Debug.Log("========切换到触摸模式==========");
    }

    public void AttachGyro()
    {
        _gyroenabled = true;

        Input.gyro.enabled = true;
        ResetBaseOrientation();
        UpdateCalibration(true);
        UpdateCameraBaseRotation(true);
        RecalculateReferenceRotation();
        Debug.Log("========切换到陀螺仪==========");
    }

    private void OnDrag(Gesture gesture)
    {
        if (!_gyroenabled)
        {
            // Swipe deltas are scaled by 0.2 degrees per pixel, so a 10-pixel swipe to the right
            // turns yaw by -2 degrees. Vertical movement changes pitch.
            var newRotation = transform.rotation.eulerAngles +
                          new Vector3(gesture.deltaPosition.y, -gesture.deltaPosition.x, 0) * _lowpassfilterfactor;

            Vector3 newEulerAngle = Vector3.zero;
            // Unity reports pitch as 0 to 360, and looking up gives values near 360. Subtracting
            // 360 turns 330 into -30, so the clamp to ±90 keeps it instead of snapping to 90. Roll
            // is forced to 0.
            if (transform.forward.y > 0)
            {
                newEulerAngle = new Vector3(Mathf.Clamp(newRotation.x - 360, -90, 90), newRotation.y, 0);
            }
            else
            {
                newEulerAngle = new Vector3(Mathf.Clamp(newRotation.x, -90, 90), newRotation.y, 0);
            }

            transform.eulerAngles = newEulerAngle;
        }
    }

    /// <summary>
    /// 双击事件，切换全屏
    /// </summary>
    /// <param name="gesture"></param>
    private void OnDoubleTap(Gesture gesture)
    {
        if (!Screen.fullScreen)
        {
            Screen.fullScreen = true;
        }
        else
        {
            Screen.fullScreen = false;
        }

        Logger.LogFormat(" OnDoubleTap --- {0} -- ", Screen.fullScreen);
    }

    /// <summary>
    /// Projects both screen points onto the near clip plane. It then rotates the camera about the
    /// axis perpendicular to the two view directions, by the negative of the angle between them.
    /// </summary>
    private void RotateCamera(Camera camera, Vector3 startPos, Vector3 endPos)
    {
        //转换屏幕坐标为世界坐标 注意Z值应为近裁剪面
        startPos = new Vector3(startPos.x, startPos.y, camera.nearClipPlane);
        endPos = new Vector3(endPos.x, endPos.y, camera.nearClipPlane);
        Vector3 startPosition = camera.ScreenToWorldPoint(startPos);
        Vector3 endPosition = camera.ScreenToWorldPoint(endPos);

        //计算摄像机与开始位置之间的向量
        Vector3 startVector = startPosition - camera.transform.position;
        startVector.Normalize();

        //计算摄像机与结束位置之间的向量
        Vector3 endVector = endPosition - camera.transform.position;
        endVector.Normalize();

        Vector3 vector3 = Vector3.Cross(startVector, endVector);
        float angle = Vector3.Angle(startVector, endVector);
        camera.gameObject.transform.Rotate(vector3, -angle, Space.Self);
    }

    public void TouchRotation()
    {
        var mouseDown = Input.GetMouseButton(0);
        if (mouseDown)
        {
            var mouseX = Input.GetAxis("Mouse X") * rotationSpeed;
            var mouseY = Input.GetAxis("Mouse Y") * rotationSpeed;

            transform.eulerAngles += new Vector3(-mouseY, mouseX, 0);
        }
    }

    private void GyroRotation()
    {
        // This only logs when the gyro is off; the attitude is still read and applied below.
        if (!Input.gyro.enabled)
        {
            Debug.LogWarning("========陀螺仪不可用==========");
        }

        // Each frame moves 20% of the way toward the target to smooth the motion. The target
        // applies the reference rotation to the attitude, converts it, and places it on the
        // captured heading cameraBase.
        transform.rotation = Quaternion.Slerp(transform.rotation, cameraBase * (ConvertRotation(referanceRotation * Input.gyro.attitude) * GetRotFix()), _lowpassfilterfactor);
    }

    private void ResetBaseOrientation()
    {
        baseOrientationRotationFix = GetRotFix();
        baseOrientation = baseOrientationRotationFix * baseIdentity;
    }

    private void UpdateCalibration(bool onlyHorizontal)
    {
        if (onlyHorizontal)
        {
            var fixedRotation = Input.gyro.attitude * new Vector3(0, 0, -1);
            fixedRotation.z = 0;
            // The attitude's view vector is flattened to z = 0. If the device points straight
            // along z nothing is left and FromToRotation has no direction, so identity is used.
            if (fixedRotation == Vector3.zero)
            {
                calibration = Quaternion.identity;
            }
            else
            {
                calibration = Quaternion.FromToRotation(
                    baseOrientationRotationFix * Vector3.up, fixedRotation);
            }
        }
        else
        {
            calibration = Input.gyro.attitude;
        }
    }

    private void UpdateCameraBaseRotation(bool onlyHorizontal)
    {
        if (onlyHorizontal)
        {
            var fw = transform.forward;
            // Keeps only the horizontal part of the current facing, so the gyro view starts at the
            // same heading. Looking straight up or down leaves a zero vector and falls back to
            // identity.
            fw.y = 0;
            if (fw == Vector3.zero)
            {
                cameraBase = Quaternion.identity;
            }
            else
            {
                cameraBase = Quaternion.FromToRotation(Vector3.forward, fw);
            }
        }
        else
        {
            cameraBase = transform.rotation;
        }
    }

    private void ResetCamRotation()
    {
        transform.rotation = Quaternion.identity;
    }

    private Quaternion GetRotFix()
    {
        return Quaternion.identity;
    }

    private static Quaternion ConvertRotation(Quaternion q)
    {
        // Negating z and w converts the gyro's right-handed attitude into Unity's left-handed
        // frame.
        return new Quaternion(q.x, q.y, -q.z, -q.w);
    }

    private void RecalculateReferenceRotation()
    {
        // Undoes the base orientation and the calibration captured at attach time, so later
        // attitudes are measured relative to them.
        referanceRotation = Quaternion.Inverse(baseOrientation) * Quaternion.Inverse(calibration);
    }

    private void UpdateBaseCamRotation()
    {
        cameraBase = transform.rotation;
    }
}
