/*
 * Single-screen 360-degree cylinder mode. Init puts the left cylinder mesh object into the shared
 * m_left on the Default layer and calls Reset. Active shows it textured with tex and reports
 * NORMAL_SIMGLE_SCREEN, and DeActive hides it when m_left is set.
 */
using UnityEngine;

namespace OBMENEX
{
	/*
	 * 描述： 360柱状全景全景
	 * */
	public class CLProjectee_360PanorCylinder : CLProjecteeBase 
	{
        public CLProjectee_360PanorCylinder()
		{
            m_Type = PROJECT_TYPE.CYLINDER_360;
		}
		public override void Active (Texture2D tex)
		{
			Init();
			CLProjecteeBase.m_left.SetActive(true);
			(CLProjecteeBase.m_left.GetComponent<MeshRenderer>()).material.SetTexture("_MainTex", tex);
            LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.NORMAL_SIMGLE_SCREEN);
		}
		public override void DeActive ()
		{
			if (CLProjecteeBase.m_left != null)
			{
				CLProjecteeBase.m_left.SetActive(false);
			}
		}
		private void Init ()
		{
            leftMesh = GetMeshDataManger().P360CylinderMeshLeft;

            CLProjecteeBase.m_left = leftMesh.OrgMeshObj;
			CLProjecteeBase.m_left.layer = LayerMask.NameToLayer("Default");
			Reset ();
		}
	}
}
