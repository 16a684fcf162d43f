/*
 * Stereo 360-degree cylinder mode. Init loads the left and right cylinder mesh objects into the
 * shared m_left and m_right, on the LeftView and RightView layers, and then calls Reset. Active
 * shows both with the same texture and reports VR_STAND_SCREEN through
 * LProjecteeManager.m_SeportDeviceCg. DeActive hides each slot that is not null.
 */
using UnityEngine;

namespace OBMENEX
{
    /*
     * 描述: 360柱状全景全景双屏
     *
    */
    public class CLProjectee_360PanorCylinder_Dual : CLProjecteeBase
    {
        public CLProjectee_360PanorCylinder_Dual()
		{
            m_Type = PROJECT_TYPE.CYLINDER_360_DUAL;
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
            leftMesh = GetMeshDataManger().P360CylinderMeshLeft;
            CLProjecteeBase.m_left = leftMesh.OrgMeshObj;
			CLProjecteeBase.m_left.layer = LayerMask.NameToLayer("LeftView");
            rightMesh = GetMeshDataManger().P360CylinderMeshRight;
			CLProjecteeBase.m_right = rightMesh.OrgMeshObj;
			CLProjecteeBase.m_right.layer = LayerMask.NameToLayer("RightView");
			// Reset runs only after both slots and leftMesh/rightMesh have been assigned for this
			// mode.
			Reset ();
		}
	}
}
