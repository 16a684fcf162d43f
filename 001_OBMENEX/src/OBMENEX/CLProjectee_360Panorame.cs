/*
 * Single-screen 360-degree sphere mode. Init places the left 360 sphere object in the shared
 * m_left on the Default layer and calls Reset. Active shows it with tex and reports
 * NORMAL_SIMGLE_SCREEN, and DeActive hides it when set.
 */
using UnityEngine;

namespace OBMENEX
{
	/*
	 * 描述： 360全景全景
	 * */
	public class CLProjectee_360Panorame : CLProjecteeBase 
	{
        public CLProjectee_360Panorame()
		{
            m_Type = PROJECT_TYPE.SPHERE_360;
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
            leftMesh = GetMeshDataManger().P360SphereMeshLeft;
            CLProjecteeBase.m_left = leftMesh.OrgMeshObj;
			CLProjecteeBase.m_left.layer = LayerMask.NameToLayer("Default");
			Reset ();
		}
	}
}
