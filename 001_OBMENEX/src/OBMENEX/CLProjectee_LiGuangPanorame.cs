/*
 * Single-screen LiGuang mode. Init places the left LiGuang mesh object in the shared m_left on the
 * Default layer and calls Reset. Active shows it with tex and reports NORMAL_SIMGLE_SCREEN, and
 * DeActive hides it when set.
 */
using UnityEngine;

namespace OBMENEX
{
	/*
	 * 描述 ： 立光模式
	 * 
	*/
	public class CLProjectee_LiGuangPanorame : CLProjecteeBase 
	{
		public CLProjectee_LiGuangPanorame()
		{
            m_Type = PROJECT_TYPE.LiGuang_360;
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
            leftMesh = GetMeshDataManger().PLiGuangMeshLeft;
            CLProjecteeBase.m_left = leftMesh.OrgMeshObj;
			CLProjecteeBase.m_left.layer = LayerMask.NameToLayer("Default");
			Reset ();
		}
	}
}
