/*
 * Builds a full sphere as a 100 by 100 vertex grid for PBaseMesh and places it at the origin.
 * CreateMesh, unless a mesh already exists, computes positions, then UVs, then two triangles per
 * grid cell, and recalculates normals. Copy constructors use a CloneMesh copy and call CreateObj
 * instead of building.
 */
using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// 球mesh
    /// </summary>
    public class PanorameSphereMesh : PBaseMesh
    {
        /// <summary>
        /// Grid size; positions stride by LIENUM while UVs and triangles stride by HANGNUM, so the
        /// two must stay equal.
        /// </summary>
        private const int LIENUM = 100;
        private const int HANGNUM = 100;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PanorameSphereMesh()
        {
            Create("Projectee_Sphere180_Left");
        }
        public PanorameSphereMesh(string name)
        {
            Create(name);
        }
        public PanorameSphereMesh(PanorameSphereMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }
        public PanorameSphereMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }

        public override void ResetObjTrans()
        {
            // Sets position, scale 8 and rotation directly without calling the base reset.
            m_MeshObj.transform.position  = Vector3.zero;
            m_MeshObj.transform.localScale  = new Vector3(8, 8, 8);
            m_MeshObj.transform.eulerAngles  = Vector3.zero;
        }
        /// <summary>
        /// 创建球面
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
                    // The column angle is 2 * PI * hang / 99, twice the range the half-sphere
                    // uses, and x takes its sine while z takes its cosine, so column 0 points
                    // along z.
                    vertices[indexLie *LIENUM + indexHang] = new Vector3(Mathf.Sin(PI * indexLie / (LIENUM - 1)) * Mathf.Sin(2 * PI * indexHang / (HANGNUM - 1)),
                                                                        Mathf.Cos(PI * indexLie / (LIENUM - 1)),
                                                                        Mathf.Sin(PI * indexLie / (LIENUM - 1)) * Mathf.Cos(2 * PI * indexHang / (HANGNUM - 1)));
                }
            }
            m_Mesh.vertices = vertices;
            // 2 计算UV坐标
            Vector2[] uv = new Vector2[LIENUM * HANGNUM];
            for (int indexLie = 0; indexLie < LIENUM; indexLie++)
            {
                for (int indexHang = 0; indexHang < HANGNUM; indexHang++)
                {
                    // u runs forward with the column, 0 at column 0 to 1 at column 99, while v
                    // falls from 1 at row 0 to 0 at row 99.
                    uv[indexLie * HANGNUM + indexHang] = new Vector2(indexHang * 1.0f / (HANGNUM - 1),  1 - indexLie * 1.0f / (LIENUM - 1));
                }
            }
            m_Mesh.uv = uv;
            // 3 计算三角形信息
            int[] triangles = new int[(LIENUM - 1) * (HANGNUM - 1) * 2 * 3];
            for (int indexLie = 0; indexLie < LIENUM - 1; indexLie++)
            {
                for (int indexHang = 0; indexHang < HANGNUM - 1; indexHang++)
                {
                    // Triangle counter, two per cell; row 1, column 0 starts at triangle 198 and
                    // fills slots 594 to 599.
                    int index = indexLie * 2 * (LIENUM - 1) + indexHang * 2;
                    // The vertex order is reversed compared with the half-sphere: cell (0, 0)
                    // yields (0, 100, 1) and (101, 1, 100).
                    triangles[index * 3] = (indexLie) * HANGNUM + indexHang;
                    triangles[index * 3 + 1] = (indexLie + 1) * HANGNUM + indexHang;
                    triangles[index * 3 + 2] = indexLie * HANGNUM + indexHang + 1;

                    triangles[index * 3 + 3] = (indexLie + 1) * HANGNUM + indexHang + 1;
                    triangles[index * 3 + 4] = indexLie * HANGNUM + indexHang + 1;
                    triangles[index * 3 + 5] = (indexLie + 1) * HANGNUM + indexHang;

                }
            }
            m_Mesh.triangles = triangles;
            m_Mesh.RecalculateNormals();
        }
    }
}
