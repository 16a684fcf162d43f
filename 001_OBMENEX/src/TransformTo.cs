/*
 * Recenters a model's direct children on their parent. It measures all renderer bounds with the
 * parent briefly reset, then restores the parent before shifting the children, as ToCenter does
 * with ajustChild set.
 */
using UnityEngine;

public class TransformTo
{

	 public TransformTo()
    {

    }
    public static void Center(Transform parent)
	{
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
		// Dividing by at least one keeps a model without renderers at a zero center.
		center /= Mathf.Max(renders.Length, 1);

		Bounds bounds = new Bounds(center,Vector3.zero);

		foreach (var child in renders)
		{
			bounds.Encapsulate(child.bounds);
		}

		parent.position = orginPos;
		parent.rotation = orginRot;
		parent.localScale = orginScale;
		
		// Only direct children are shifted, in the parent's frame as the bounds are. Deeper
		// descendants move with them.
		foreach (Transform child in parent)
		{
			child.localPosition = child.localPosition - bounds.center;
		}

	}


}
