/*
 * Stereo LiGuang mode. Init fills the shared m_left and m_right with the left and right LiGuang
 * mesh objects on the LeftView and RightView layers and calls Reset. Active shows both with one
 * texture and reports VR_STAND_SCREEN, and DeActive hides each slot that is set.
 */
using UnityEngine;

namespace OBMENEX
{
    /*
     * 描述: 立光多屏
     *
    */
    public class CLProjectee_LiGuangPanorame_Dual : CLProjecteeBase
    {
        public CLProjectee_LiGuangPanorame_Dual()
		{
            m_Type = PROJECT_TYPE.LiGuang_360_Dual;
		}
		public override void Active (Texture2D tex)
		{
			Init();
			CLProjecteeBase.m_left.SetActive(true);
			CLProjecteeBase.m_right.SetActive(true);
			(CLProjecteeBase.m_left.GetComponent<MeshRenderer>()).material.SetTexture("_MainTex", tex);
			(CLProjecteeBase.m_right.GetComponent<MeshRenderer>()).material.SetTexture("_MainTex", tex);
            LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.VR_STAND_SCREEN);
        }
		public override void DeActive ()
		{
			if (CLProjecteeBase.m_left != null)
			{
				CLProjecteeBase.m_left.SetActive(false);
			}
			if (CLProjecteeBase.m_right != null)
			{
				CLProjecteeBase.m_right.SetActive(false);
			}
		}
		private void  Init()
		{
            leftMesh = GetMeshDataManger().PLiGuangMeshLeft;
            CLProjecteeBase.m_left = leftMesh.OrgMeshObj;
			CLProjecteeBase.m_left.layer = LayerMask.NameToLayer("LeftView");
            // The right object comes from LMeshDataManager.Instance().PLiGuangRight instead of
            // through GetMeshDataManger().
            rightMesh = LMeshDataManager.Instance().PLiGuangRight;
            CLProjecteeBase.m_right = rightMesh.OrgMeshObj;
			CLProjecteeBase.m_right.layer = LayerMask.NameToLayer("RightView");
			Reset ();
		}
	}
}
