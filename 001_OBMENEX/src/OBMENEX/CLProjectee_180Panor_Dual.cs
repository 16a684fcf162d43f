/*
 * Activates the stereo 180-degree sphere mode. Init fetches the left and right 180 sphere mesh
 * objects, stores them in CLProjecteeBase's shared static m_left and m_right, puts them on the
 * LeftView and RightView layers, and calls Reset. Active then shows both with the same texture and
 * reports VR_STAND_SCREEN through LProjecteeManager.m_SeportDeviceCg. DeActive hides whichever
 * slots are set.
 */
using UnityEngine;

namespace OBMENEX
{
    /*
     * 描述: 180双目多屏
     *
    */
    public class CLProjectee_180Panor_Dual : CLProjecteeBase
    {
        public CLProjectee_180Panor_Dual()
        {
            m_Type = PROJECT_TYPE.SPHERE_180_DUAL;
        }
        public override void Active(Texture2D tex)
        {
            // Init has to run first, because it is what assigns m_left and m_right.
            Init();
            CLProjecteeBase.m_left.SetActive(true);
            CLProjecteeBase.m_right.SetActive(true);
            
            (CLProjecteeBase.m_left.GetComponent<MeshRenderer>()).material.SetTexture("_MainTex", tex);
            (CLProjecteeBase.m_right.GetComponent<MeshRenderer>()).material.SetTexture("_MainTex", tex);

            LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.VR_STAND_SCREEN);
        }
        public override void DeActive()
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
            leftMesh = GetMeshDataManger().P180SphereMeshLeft;
            CLProjecteeBase.m_left = leftMesh.OrgMeshObj;
            CLProjecteeBase.m_left.layer = LayerMask.NameToLayer("LeftView");
            // The right mesh is read from LMeshDataManager.Instance() directly instead of through
            // GetMeshDataManger().
            rightMesh = LMeshDataManager.Instance().P180SphereMeshRight;
            CLProjecteeBase.m_right = rightMesh.OrgMeshObj;
            CLProjecteeBase.m_right.layer = LayerMask.NameToLayer("RightView");
            Reset();
        }
    }
}
