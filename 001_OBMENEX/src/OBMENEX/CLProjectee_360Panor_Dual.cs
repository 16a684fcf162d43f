/*
 * Stereo 360-degree sphere mode, built like the other dual modes. The left and right 360 sphere
 * objects fill the shared m_left and m_right on the LeftView and RightView layers, and Reset runs.
 * Active then shows both with one texture and invokes m_SeportDeviceCg with VR_STAND_SCREEN.
 */
using UnityEngine;

namespace OBMENEX
{
    /*
     * 描述: 360全景多屏
     *
    */
    public class CLProjectee_360Panor_Dual : CLProjecteeBase
    {
        public CLProjectee_360Panor_Dual()
		{
            m_Type = PROJECT_TYPE.SPHERE_360_DUAL;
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
		/// <summary>
		/// The null checks let DeActive be called before any Active, while the static slots may
		/// still be empty.
		/// </summary>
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
		private void Init ()
		{
            leftMesh = GetMeshDataManger().P360SphereMeshLeft;
            CLProjecteeBase.m_left = leftMesh.OrgMeshObj;
			CLProjecteeBase.m_left.layer = LayerMask.NameToLayer("LeftView");
            rightMesh = GetMeshDataManger().P360SphereMeshRight;
			CLProjecteeBase.m_right = rightMesh.OrgMeshObj;
			CLProjecteeBase.m_right.layer = LayerMask.NameToLayer("RightView");
			Reset ();
		}
	}
}
