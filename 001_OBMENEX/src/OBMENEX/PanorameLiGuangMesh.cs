/*
 * Builds one mesh out of two mirrored half-spheres that split a single texture side by side.
 * CreateMesh returns early if a mesh exists; otherwise it builds the left half, then the right
 * half, and merges them with CombineMeshes. Each half is cached in its own field and is built only
 * while that field is null. Copy constructors skip this path and use a CloneMesh copy of an
 * existing mesh before CreateObj.
 */
using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// 左右两个半球组合的mesh
    /// </summary>
    public class PanorameLiGuangMesh : PBaseMesh
    {
        /// <summary>
        /// Grid size of each half; 100 by 100 gives 10,000 vertices and 58,806 triangle indices per
        /// half and 20,000 vertices after merging. Positions stride by LIENUM and the rest by
        /// HANGNUM, so both must stay equal.
        /// </summary>
        private const int LIENUM = 100;
        private const int HANGNUM = 100;
        /// <summary>
        /// Halves built by CreateMeshLeft and CreateMeshRight and read by the combine step; they
        /// stay referenced after merging.
        /// </summary>
        private Mesh m_leftMesh;
        private Mesh m_RightMesh;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PanorameLiGuangMesh()
        {
            Create("Projectee_LiGuang");
        }
        public PanorameLiGuangMesh(string name)
        {
            Create(name);
        }
        public PanorameLiGuangMesh(PanorameLiGuangMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }
        public PanorameLiGuangMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }

        /// <summary>
        /// 创建左右半球组合面
        /// </summary>
        protected override void CreateMesh()
        {
            if (m_Mesh != null)
            {
                return;
            }
            m_Mesh = new Mesh();
            // Both halves must exist before the combine array reads them, so these calls come
            // first.
            CreateMeshLeft();
            CreateMeshRight();
        
            
            CombineInstance[] combine = new CombineInstance[2];
            combine[0].mesh = m_leftMesh;
            combine[1].mesh = m_RightMesh;

            // Passing true merges both halves into one submesh, and false makes Unity ignore the
            // instance transforms, so vertices keep the positions each half computed.
            m_Mesh.CombineMeshes(combine, true, false);
        }

        protected void CreateMeshLeft()
        {
            if (m_leftMesh != null)
            {
                return;
            }
            m_leftMesh = new Mesh();
            // 1 计算定点
            Vector3[] vertices = new Vector3[LIENUM * HANGNUM];
            for (int indexLie = 0; indexLie < LIENUM; indexLie++)
            {
                for (int indexHang = 0; indexHang < HANGNUM; indexHang++)
                {
                    // Same grid as the half-sphere: the row angle sets height and ring radius, and
                    // the column angle moves the point around the y axis.
                    vertices[indexLie * LIENUM + indexHang] = new Vector3(  Mathf.Sin(PI * indexLie / (LIENUM - 1)) * Mathf.Cos(PI * indexHang / (HANGNUM - 1)), //横坐标
                                                                            Mathf.Cos(PI * indexLie / (LIENUM - 1)),            // 竖坐标
                                                                            Mathf.Sin(PI * indexLie / (LIENUM - 1)) * Mathf.Sin(PI * indexHang / (HANGNUM - 1))); // 深度
                }
            }
            m_leftMesh.vertices = vertices;
            // 2 计算UV坐标
            Vector2[] uv = new Vector2[LIENUM * HANGNUM];
            for (int indexLie = 0; indexLie < LIENUM; indexLie++)
            {
                for (int indexHang = 0; indexHang < HANGNUM; indexHang++)
                {
                    
                    // The left half samples only the left half of the texture: u = 0.5 * (1 - hang
                    // / 99), so column 0 reads u = 0.5 and column 99 reads u = 0.
                    uv[indexLie * HANGNUM + indexHang] = new Vector2(0.5f * (1 - indexHang * 1.0f / (HANGNUM - 1)), 
                                                                                    1 - indexLie * 1.0f / (LIENUM - 1));
                }
            }
            m_leftMesh.uv = uv;
            // 3 计算三角形信息
            int[] triangles = new int[(LIENUM - 1) * (HANGNUM - 1) * 2 * 3];
            for (int indexLie = 0; indexLie < LIENUM - 1; indexLie++)
            {
                for (int indexHang = 0; indexHang < HANGNUM - 1; indexHang++)
                {
                    // Two triangles per cell, numbered row by row; the cell at row 0, column 0
                    // gives (100, 0, 1) and (101, 100, 1).
                    int index = indexLie * 2 * (LIENUM - 1) + indexHang * 2;
                    triangles[index * 3] = (indexLie + 1) * HANGNUM + indexHang;
                    triangles[index * 3 + 1] = indexLie * HANGNUM + indexHang;
                    triangles[index * 3 + 2] = indexLie * HANGNUM + indexHang + 1;

                    triangles[index * 3 + 3] = (indexLie + 1) * HANGNUM + indexHang + 1;
                    triangles[index * 3 + 4] = (indexLie + 1) * HANGNUM + indexHang;
                    triangles[index * 3 + 5] = indexLie * HANGNUM + indexHang + 1;
                }
            }
            m_leftMesh.triangles = triangles;
            m_leftMesh.RecalculateNormals();
        }
        protected void CreateMeshRight()
        {
            if (m_RightMesh != null)
            {
                return;
            }
            m_RightMesh = new Mesh();
            // 1 计算定点
            Vector3[] vertices = new Vector3[LIENUM * HANGNUM];
            for (int indexLie = 0; indexLie < LIENUM; indexLie++)
            {
                for (int indexHang = 0; indexHang < HANGNUM; indexHang++)
                {
                    // Negating x and z turns every left-half point 180 degrees about the y axis,
                    // placing this half opposite the left one while the same triangle order stays
                    // valid.
                    vertices[indexLie * LIENUM + indexHang] = new Vector3((-1) * Mathf.Sin(PI * indexLie / (LIENUM - 1)) * Mathf.Cos(PI * indexHang / (HANGNUM - 1)),
                                                                            Mathf.Cos(PI * indexLie / (LIENUM - 1)),
                                                                            (-1) * Mathf.Sin(PI * indexLie / (LIENUM - 1)) * Mathf.Sin(PI * indexHang / (HANGNUM - 1)));
                }
            }
            m_RightMesh.vertices = vertices;
            // 2 计算UV坐标
            Vector2[] uv = new Vector2[LIENUM * HANGNUM];
            for (int indexLie = 0; indexLie < LIENUM; indexLie++)
            {
                for (int indexHang = 0; indexHang < HANGNUM; indexHang++)
                {
                    // Shifted by 0.5 so this half reads the right half of the texture: column 0
                    // maps to u = 1 and column 99 to u = 0.5.
                    uv[indexLie * HANGNUM + indexHang] = new Vector2(0.5f + 0.5f * (1 - indexHang * 1.0f / (HANGNUM - 1)),
                                                                                    1 - indexLie * 1.0f / (LIENUM - 1));
                }
            }
            m_RightMesh.uv = uv;
            // 3 计算三角形信息
            int[] triangles = new int[(LIENUM - 1) * (HANGNUM - 1) * 2 * 3];
            for (int indexLie = 0; indexLie < LIENUM - 1; indexLie++)
            {
                for (int indexHang = 0; indexHang < HANGNUM - 1; indexHang++)
                {
                    // Same cell numbering and vertex order as the left half, so both halves face
                    // the same way relative to their surface before the merge.
                    int index = indexLie * 2 * (LIENUM - 1) + indexHang * 2;
                    triangles[index * 3] = (indexLie + 1) * HANGNUM + indexHang;
                    triangles[index * 3 + 1] = indexLie * HANGNUM + indexHang;
                    triangles[index * 3 + 2] = indexLie * HANGNUM + indexHang + 1;

                    triangles[index * 3 + 3] = (indexLie + 1) * HANGNUM + indexHang + 1;
                    triangles[index * 3 + 4] = (indexLie + 1) * HANGNUM + indexHang;
                    triangles[index * 3 + 5] = indexLie * HANGNUM + indexHang + 1;
                }
            }
            m_RightMesh.triangles = triangles;
            m_RightMesh.RecalculateNormals();
        }
    }
}
