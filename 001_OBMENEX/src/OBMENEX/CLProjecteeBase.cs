using UnityEngine;

namespace OBMENEX
{
    /*
     * 描述： 投影体基类
     * m_left and m_right are shared by every projection: Active binds them to its own mesh objects.
     */
    public abstract class CLProjecteeBase
    {
        public PROJECT_TYPE m_Type;
        public static GameObject m_left;
        public static GameObject m_right;
        protected PBaseMesh leftMesh;
        protected PBaseMesh rightMesh;

        public abstract void Active(Texture2D tex);

        public virtual void DeActive()
        {
            if (m_left != null)
            {
                m_left.SetActive(false);
            }
            if (m_right != null)
            {
                m_right.SetActive(false);
            }
        }

        /// <summary>
        /// Puts the bound objects back on their own unmapped mesh and pose, so that a layout
        /// mapper's UV change is made afresh on each activation instead of compounding.
        /// </summary>
        protected void Reset()
        {
            ResetMesh(leftMesh);
            ResetMesh(rightMesh);
        }

        private static void ResetMesh(PBaseMesh mesh)
        {
            if (mesh == null)
            {
                return;
            }
            mesh.OrgMeshObj.GetComponent<MeshFilter>().sharedMesh = mesh.GetMesh();
            mesh.ResetObjTrans();
        }

        protected LMeshDataManager GetMeshDataManger()
        {
            return LMeshDataManager.Instance();
        }
    }
}
