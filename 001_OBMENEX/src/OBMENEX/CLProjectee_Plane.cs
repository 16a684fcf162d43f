/*
 * Single-screen plane mode. Init puts the left plane mesh object into the shared m_left on the
 * Default layer and calls Reset. Active shows it with tex and reports NORMAL_SIMGLE_SCREEN, and
 * DeActive is inherited from CLProjecteeBase.
 */
using UnityEngine;

namespace OBMENEX
{
	/*
	 * 描述 ： 平面模式
	 * 
	*/
	public class CLProjectee_Plane : CLProjecteeBase 
	{
		public CLProjectee_Plane()
		{
            m_Type = PROJECT_TYPE.PLANE;
		}

		public override void Active (Texture2D tex)
		{
			Init();
			m_left.SetActive(true);
			(m_left.GetComponent<MeshRenderer>()).material.SetTexture("_MainTex", tex);
            LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.NORMAL_SIMGLE_SCREEN);
		}

		private void Init ()
		{
            leftMesh = GetMeshDataManger().PNormalPlaneMeshLeft;
            CLProjecteeBase.m_left = leftMesh.OrgMeshObj;
			CLProjecteeBase.m_left.layer = LayerMask.NameToLayer("Default");
			Reset ();
		}
	}
}
