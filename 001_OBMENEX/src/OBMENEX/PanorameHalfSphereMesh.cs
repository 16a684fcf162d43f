/*
 * Builds a half-sphere mesh as a 50 by 50 vertex grid for PBaseMesh and places its object at the
 * origin. CreateMesh computes positions, then UVs, then two triangles per grid cell before
 * recalculating normals, and leaves any mesh already present alone. Constructors either build
 * through Create or copy an existing mesh with CloneMesh and call CreateObj.
 */
using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// 半球mesh
    /// </summary>
    public class PanorameHalfSphereMesh : PBaseMesh
    {
        /// <summary>
        /// Row and column counts of the grid; positions use LIENUM as row stride while UVs and
        /// triangles use HANGNUM, so the two must stay equal.
        /// </summary>
        private const int LIENUM = 50;
        private const int HANGNUM = 50;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PanorameHalfSphereMesh()
        {
            Create("Projectee_180_Left");
        }
        public PanorameHalfSphereMesh(string name)
        {
            Create(name);
        }
        public PanorameHalfSphereMesh(PanorameHalfSphereMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }
        public PanorameHalfSphereMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }

        public override void ResetObjTrans()
        {
            // This override skips the base reset and sets position, scale 8 and rotation directly.
            m_MeshObj.transform.position  = Vector3.zero;
            m_MeshObj.transform.localScale  = new Vector3(8, 8, 8);
            m_MeshObj.transform.eulerAngles  = Vector3.zero;
        }
        /// <summary>
        /// 创建半球面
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
                    // Row angle PI * lie / 49 gives the height cos(angle) and the ring radius
                    // sin(angle); the column angle PI * hang / 49 turns that ring point around the
                    // y axis, so row 0 collapses to (0, 1, 0).
                    vertices[indexLie * LIENUM + indexHang] = new Vector3(Mathf.Sin(PI * indexLie / (LIENUM - 1)) * Mathf.Cos(PI * indexHang / (HANGNUM - 1)), Mathf.Cos(PI * indexLie / (LIENUM - 1)), Mathf.Sin(PI * indexLie / (LIENUM - 1)) * Mathf.Sin(PI * indexHang / (HANGNUM - 1)));
                }
            }
            m_Mesh.vertices = vertices;
            // 2 计算UV坐标
            Vector2[] uv = new Vector2[LIENUM * HANGNUM];
            for (int indexLie = 0; indexLie < LIENUM; indexLie++)
            {
                for (int indexHang = 0; indexHang < HANGNUM; indexHang++)
                {
                    // Both coordinates run backwards: row 0, column 0 maps to (1, 1) and row 49,
                    // column 49 to (0, 0).
                    uv[indexLie * HANGNUM + indexHang] = new Vector2(1 - indexHang * 1.0f / (HANGNUM - 1), 1 - indexLie * 1.0f / (LIENUM - 1));
                }
            }
            m_Mesh.uv = uv;
            // 3 计算三角形信息
            int[] triangles = new int[(LIENUM - 1) * (HANGNUM - 1) * 2 * 3];
            for (int indexLie = 0; indexLie < LIENUM - 1; indexLie++)
            {
                for (int indexHang = 0; indexHang < HANGNUM - 1; indexHang++)
                {
                    // Index counts triangles, two per cell, so the cell at row 1, column 0 starts
                    // at triangle 98 and fills slots 294 to 299.
                    int index = indexLie * 2 * (LIENUM - 1) + indexHang * 2;
                    // The cell at row 0, column 0 yields (50, 0, 1) and (51, 50, 1), covering the
                    // quad between vertices 0, 1, 50 and 51.
                    triangles[index * 3] = (indexLie + 1) * HANGNUM + indexHang;
                    triangles[index * 3 + 1] = indexLie * HANGNUM + indexHang;
                    triangles[index * 3 + 2] = indexLie * HANGNUM + indexHang + 1;

                    triangles[index * 3 + 3] = (indexLie + 1) * HANGNUM + indexHang + 1;
                    triangles[index * 3 + 4] = (indexLie + 1) * HANGNUM + indexHang;
                    triangles[index * 3 + 5] = indexLie * HANGNUM + indexHang + 1;
                }
            }
            m_Mesh.triangles = triangles;
            m_Mesh.RecalculateNormals();
        }
    }
}
