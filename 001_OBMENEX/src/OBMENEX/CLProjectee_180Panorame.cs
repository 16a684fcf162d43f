/*
 * Single-screen 180-degree sphere mode. Init places the left 180 sphere object in the shared
 * m_left on the Default layer and calls Reset. Active shows it with tex and reports
 * NORMAL_SIMGLE_SCREEN, and DeActive hides it if it is set.
 */
using UnityEngine;

namespace OBMENEX
{
	/*
	 * 描述： 180普通全景
	 * */
	public class CLProjectee_180Panorame : CLProjecteeBase 
	{
        public CLProjectee_180Panorame()
		{
            m_Type = PROJECT_TYPE.SPHERE_180;
		}
		public override void Active (Texture2D tex)
		{
		    // Init overwrites the static m_left that every mode shares, so the previous mode's
		    // DeActive must run before this call while it can still reach its own object.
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
		private void  Init()
		{
            leftMesh = GetMeshDataManger().P180SphereMeshLeft;
            CLProjecteeBase.m_left = leftMesh.OrgMeshObj;
			CLProjecteeBase.m_left.layer = LayerMask.NameToLayer("Default");
			Reset ();
		}
	}
}
