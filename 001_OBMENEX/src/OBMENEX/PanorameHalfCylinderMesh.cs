/*
 * Builds a half-cylinder mesh on top of PBaseMesh and places its object. CreateMesh fills the
 * vertex, UV and triangle arrays in that order and then recalculates normals. The parameterless
 * and name constructors build through Create, while the copy constructors take a CloneMesh copy of
 * an existing mesh and only call CreateObj with the name.
 */
using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// 半圆柱面mesh
    /// </summary>
    public class PanorameHalfCylinderMesh : PBaseMesh
    {
        /// <summary>
        /// Points along the curved edge; each of the four vertex rows holds this many, so the angle
        /// step is PI / (CLIPNUM - 1).
        /// </summary>
        private static int CLIPNUM = 40;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PanorameHalfCylinderMesh()
        {
            Create("Projectee_Cylinder360_Left");
        }

        public PanorameHalfCylinderMesh(string name)
        {
            Create(name);
        }
        public PanorameHalfCylinderMesh(PanorameHalfCylinderMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }
        public PanorameHalfCylinderMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }
        public override void ResetObjTrans()
        {
            base.ResetObjTrans();
            // Every vertex lies at unit distance from the y axis with y at 1 or -1, so this scale
            // gives a radius of 20 and a total height of 20.
            m_MeshObj.transform.localScale = new Vector3(20,10,20);
            m_MeshObj.transform.eulerAngles = new Vector3(0,270,0);
        }
        /// <summary>
        /// 创建半圆柱面
        /// </summary>
        protected override void CreateMesh()
        {
            m_Mesh = new Mesh();
            // 1 计算定点
            Vector3[] vertices = new Vector3[CLIPNUM * 4 + 2];
            for (int indexHang = 0; indexHang < CLIPNUM; indexHang++)
            {
                // Rows 0 and 1 share the top ring at y = 1 and rows 2 and 3 the bottom ring at y =
                // -1; point i sits on a unit circle at angle PI * i / 39, so i = 0 gives (0, y,
                // 1).
                vertices[indexHang] = new Vector3(Mathf.Sin(PI * indexHang / (CLIPNUM - 1)),1, Mathf.Cos(PI * indexHang / (CLIPNUM - 1)));
                vertices[CLIPNUM + indexHang] = new Vector3(Mathf.Sin(PI * indexHang / (CLIPNUM - 1)), 1, Mathf.Cos(PI * indexHang / (CLIPNUM - 1)));
                vertices[(CLIPNUM * 2) + indexHang] = new Vector3(Mathf.Sin(PI * indexHang / (CLIPNUM - 1)), -1, Mathf.Cos(PI * indexHang / (CLIPNUM - 1)));
                vertices[(CLIPNUM * 3) + indexHang] = new Vector3(Mathf.Sin(PI * indexHang / (CLIPNUM - 1)), -1, Mathf.Cos(PI * indexHang / (CLIPNUM - 1)));
            }
            m_Mesh.vertices = vertices;
            // 2 计算UV坐标
            Vector2[] uv = new Vector2[CLIPNUM * 4 + 2];
            for (int indexHang = 0; indexHang < CLIPNUM; indexHang++)
            {
                uv[indexHang] = new Vector2(Mathf.Sin(PI * indexHang / (CLIPNUM - 1)), Mathf.Sin(PI * indexHang / (CLIPNUM - 1)));
                // Rows 1 and 2 get a straight mapping: u rises by 1/39 per column from 0 to 1,
                // with v = 1 on the top row and 0 on the bottom.
                uv[CLIPNUM + indexHang] = new Vector2(indexHang * 1.0f / (CLIPNUM - 1), 1);
                uv[CLIPNUM * 2 + indexHang] = new Vector2(indexHang * 1.0f / (CLIPNUM - 1), 0);
                uv[CLIPNUM * 3 + indexHang] = new Vector2(Mathf.Sin(PI * indexHang / (CLIPNUM - 1)), Mathf.Sin(PI * indexHang / (CLIPNUM - 1)));
            }
            m_Mesh.uv = uv;
            // 3 计算三角形信息
            int[] triangles = new int[CLIPNUM * 4 * 3];
            for (int indexLie = 0; indexLie < CLIPNUM - 1; indexLie++)
            {
                // Each column owns a block of twelve slots and writes two triangles into slots 3
                // to 8; for column 0 they are (40, 80, 41) and (80, 81, 41), joining top row 1 to
                // bottom row 2.
                int curIndex = indexLie * (4 * 3);
                triangles[curIndex + 3] = (CLIPNUM + indexLie);
                triangles[curIndex + 4] = (CLIPNUM * 2 + indexLie);
                triangles[curIndex + 5] = (CLIPNUM + indexLie + 1);

                triangles[curIndex + 6] = (CLIPNUM * 2 + indexLie);
                triangles[curIndex + 7] = (CLIPNUM * 2 + indexLie + 1);
                triangles[curIndex + 8] = (CLIPNUM + indexLie + 1);
            }
            m_Mesh.triangles = triangles;
            m_Mesh.RecalculateNormals();
        }
    }
}
