using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// 立方体mesh: an inward-facing cube whose faces take the six bands of a vertical strip
    /// texture, band 0 at the bottom: down, up, back, left, front, right, the order that
    /// LProjectee_Toolkit.Box_Split cuts them.
    /// </summary>
    public class PanorameCubeMesh : PBaseMesh
    {
        public PanorameCubeMesh()
        {
            Create("Projectee_Cube_Left");
        }
        public PanorameCubeMesh(PanorameCubeMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }

        public override void ResetObjTrans()
        {
            base.ResetObjTrans();
            m_MeshObj.transform.localScale = new Vector3(8, 8, 8);
        }

        protected override void CreateMesh()
        {
            // Each face: its outward direction, then its right and up as seen from the centre.
            Vector3[,] faces = new Vector3[,]
            {
                { -Vector3.up, Vector3.right, Vector3.forward },
                { Vector3.up, Vector3.right, -Vector3.forward },
                { -Vector3.forward, -Vector3.right, Vector3.up },
                { -Vector3.right, Vector3.forward, Vector3.up },
                { Vector3.forward, Vector3.right, Vector3.up },
                { Vector3.right, -Vector3.forward, Vector3.up },
            };
            Vector3[] vertices = new Vector3[24];
            Vector2[] uv = new Vector2[24];
            int[] triangles = new int[36];
            for (int band = 0; band < 6; band++)
            {
                Vector3 d = faces[band, 0], r = faces[band, 1], u = faces[band, 2];
                int v = band * 4;
                vertices[v] = d - r - u;
                vertices[v + 1] = d - r + u;
                vertices[v + 2] = d + r + u;
                vertices[v + 3] = d + r - u;
                uv[v] = new Vector2(0, band / 6.0f);
                uv[v + 1] = new Vector2(0, (band + 1) / 6.0f);
                uv[v + 2] = new Vector2(1, (band + 1) / 6.0f);
                uv[v + 3] = new Vector2(1, band / 6.0f);
                // Clockwise as seen from inside, so the faces point inward.
                int t = band * 6;
                triangles[t] = v; triangles[t + 1] = v + 1; triangles[t + 2] = v + 2;
                triangles[t + 3] = v; triangles[t + 4] = v + 2; triangles[t + 5] = v + 3;
            }
            m_Mesh = new Mesh();
            m_Mesh.vertices = vertices;
            m_Mesh.uv = uv;
            m_Mesh.triangles = triangles;
            m_Mesh.RecalculateNormals();
        }
    }
}
