/*
 * Builds a single flat quad for PBaseMesh and places it in front of the origin. CreateMesh, unless
 * a mesh already exists, computes four corners, their UVs and two triangles, then recalculates
 * normals. Copy constructors take a CloneMesh copy and only call CreateObj.
 */
using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// 平面mesh
    /// </summary>
    public class PanoramePlaneMesh : PBaseMesh
    {
        /// <summary>
        /// Two by two vertices make a single cell; vertex and triangle code uses a literal 2 as row
        /// stride, which matches only while HANGNUM stays 2.
        /// </summary>
        private const int LIENUM = 2;
        private const int HANGNUM = 2;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PanoramePlaneMesh()
        {
            Create("Projectee_Plane_Left");
        }
        public PanoramePlaneMesh(string name)
        {
            Create(name);
        }
        public PanoramePlaneMesh(PanoramePlaneMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }
        public PanoramePlaneMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }
        public override void ResetObjTrans()
        {
            base.ResetObjTrans();
            // Corners span -1 to 1, so scale 5 gives a 10 by 10 square whose centre sits at z =
            // 10.
            m_MeshObj.transform.localScale = new Vector3(5,5,5);
            m_MeshObj.transform.position = new Vector3(0, 0, 10);
        }
        /// <summary>
        /// 创建平面
        /// </summary>
        protected override void CreateMesh()
        {
            if (m_Mesh != null)
            {
                return;
            }
            m_Mesh = new Mesh();
            // 1 计算定点
            Vector3[] vertices = new Vector3[LIENUM * HANGNUM];
            for (int indexLie = 0; indexLie < LIENUM; indexLie++)
            {
                for (int indexHang = 0; indexHang < HANGNUM; indexHang++)
                {
                    // Integer arithmetic: with LIENUM - 1 equal to 1 the division is exact,
                    // placing vertex 0 at (-1, -1), 1 at (-1, 1), 2 at (1, -1) and 3 at (1, 1).
                    vertices[indexLie * 2 + indexHang] = new Vector3(-1 + 2 * indexLie / (LIENUM - 1), -1 + 2 * indexHang / (HANGNUM - 1), 0);
                }
            }
            m_Mesh.vertices = vertices;
            // 2 计算UV坐标
            Vector2[] uv = new Vector2[LIENUM * HANGNUM];
            for (int indexLie = 0; indexLie < LIENUM; indexLie++)
            {
                for (int indexHang = 0; indexHang < HANGNUM; indexHang++)
                {
                    // UV equals the grid position, so vertex 0 gets (0, 0) and vertex 3 gets (1,
                    // 1).
                    uv[indexLie * HANGNUM + indexHang] = new Vector2(indexLie * 1.0f / (LIENUM - 1), indexHang * 1.0f / (HANGNUM - 1));
                }
            }
            m_Mesh.uv = uv;
            // 3 计算三角形信息
            int[] triangles = new int[(LIENUM - 1) * (HANGNUM - 1) * 2 * 3];
            for (int indexLie = 0; indexLie < LIENUM - 1; indexLie++)
            {
                for (int indexHang = 0; indexHang < HANGNUM - 1; indexHang++)
                {
                    int index = indexLie * 2 * (LIENUM - 1) + indexHang * 2;
                    // The single cell yields triangles (0, 2, 1) and (3, 1, 2), which share the
                    // edge between vertices 1 and 2.
                    triangles[index * 3] = indexLie * 2 + indexHang;
                    triangles[index * 3 + 1] = (indexLie + 1) * 2 + indexHang;
                    triangles[index * 3 + 2] = indexLie * 2 + indexHang + 1;

                    triangles[index * 3 + 3] = (indexLie + 1) * 2 + indexHang + 1;
                    triangles[index * 3 + 4] = indexLie * 2 + indexHang + 1;
                    triangles[index * 3 + 5] = (indexLie + 1) * 2 + indexHang ;
                }
            }
            m_Mesh.triangles = triangles;
            m_Mesh.RecalculateNormals();
        }
    }
}
