/*
 * Subclasses build their geometry in CreateMesh and then get a hidden object with a MeshFilter and
 * an unlit textured material showing it. A left mesh calls Create, which builds the mesh before
 * the object so the MeshFilter receives a filled m_Mesh; a right mesh sets m_Mesh from CloneMesh
 * and calls CreateObj alone.
 */
using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// Base of the projection meshes: the mesh that CreateMesh builds, and a hidden object that
    /// shows it.
    /// </summary>
    public abstract class PBaseMesh
    {
        protected const float PI = Mathf.PI;
        protected Mesh m_Mesh;
        protected GameObject m_MeshObj;

        protected void Create(string name)
        {
            CreateMesh();
            CreateObj(name);
        }

        protected void CreateObj(string name)
        {
            m_MeshObj = new GameObject(name);
            m_MeshObj.AddComponent<MeshFilter>().sharedMesh = m_Mesh;
            m_MeshObj.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Texture"));
            ResetObjTrans();
            m_MeshObj.SetActive(false);
        }

        protected Mesh CloneMesh(Mesh sourceMesh)
        {
            // A separate Mesh, so a UV change made on the clone leaves the source mesh as it is.
            Mesh mesh = new Mesh();
            mesh.vertices = sourceMesh.vertices;
            mesh.uv = sourceMesh.uv;
            mesh.triangles = sourceMesh.triangles;
            mesh.normals = sourceMesh.normals;
            return mesh;
        }

        public Mesh GetMesh()
        {
            return m_Mesh;
        }

        public GameObject OrgMeshObj
        {
            get { return m_MeshObj; }
        }

        public virtual void ResetObjTrans()
        {
            m_MeshObj.transform.position = Vector3.zero;
            m_MeshObj.transform.eulerAngles = Vector3.zero;
            m_MeshObj.transform.localScale = Vector3.one;
        }

        protected abstract void CreateMesh();
    }
}
