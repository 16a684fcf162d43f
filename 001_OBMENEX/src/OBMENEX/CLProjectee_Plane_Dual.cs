/*
 * Stereo plane mode. Init fills the shared m_left and m_right with the left and right plane mesh
 * objects on the LeftView and RightView layers and calls Reset. Active shows both with one texture
 * and reports VR_STAND_SCREEN.
 */
using UnityEngine;

namespace OBMENEX
{
    /*
     * 描述: 平面多屏
     *
    */
    public class CLProjectee_Plane_Dual : CLProjecteeBase
    {
        public CLProjectee_Plane_Dual()
        {
            m_Type = PROJECT_TYPE.PLANE_DUAL;
        }
        /// <summary>
        /// There is no DeActive override here, so switching away relies on the CLProjecteeBase
        /// version.
        /// </summary>
        public override void Active(Texture2D tex)
		{
			Init();
			CLProjecteeBase.m_left.SetActive(true);
			CLProjecteeBase.m_right.SetActive(true);
			(CLProjecteeBase.m_left.GetComponent<MeshRenderer>()).material.SetTexture("_MainTex", tex);
			(CLProjecteeBase.m_right.GetComponent<MeshRenderer>()).material.SetTexture("_MainTex", tex);
            LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.VR_STAND_SCREEN);
        }
      	private void Init ()
		{
            leftMesh = GetMeshDataManger().PNormalPlaneMeshLeft;
            CLProjecteeBase.m_left = leftMesh.OrgMeshObj;
			CLProjecteeBase.m_left.layer = LayerMask.NameToLayer("LeftView");
            rightMesh = GetMeshDataManger().PNormalPlaneMeshRight;
            CLProjecteeBase.m_right = rightMesh.OrgMeshObj;
			CLProjecteeBase.m_right.layer = LayerMask.NameToLayer("RightView");
			Reset ();
		}
	}
}
