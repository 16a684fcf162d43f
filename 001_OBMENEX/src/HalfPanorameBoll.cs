/*
 * Builds, once per program run, a skinned sphere-shaped mesh object whose UVs stretch half of its
 * longitude range across the full texture width. Instance creates the single object lazily, and
 * the private constructor calls Create. Create generates a 100 by 100 vertex grid, triangulates
 * part of it, and assigns an unlit material with a skybox texture. It then binds every vertex to
 * one of three child bone transforms, so moving those bones deforms the mesh.
 */
using UnityEngine;

public class HalfPanorameBoll  
{
    private HalfPanorameBoll()
    {
        Create(); 
    }
        
    /// <summary>
    /// Cached singleton: Instance fills it on the first call and returns the same object on every
    /// later call.
    /// </summary>
    static HalfPanorameBoll halfSphere = null;
    public static HalfPanorameBoll Instance()
    {
        if (halfSphere == null)
        {
            halfSphere = new HalfPanorameBoll();
        }
        return halfSphere;
    }

    public void Show()
    {
 
    }

    /// <summary>
    /// 各种常数
    /// </summary>
    const float PI					= 3.14159250f;
    /// <summary>
    /// Grid size is 100 latitude rows (i) by 100 longitude columns (j), giving 10000 vertices
    /// stored row by row at index i * HANGNUM + j.
    /// </summary>
    const int LIENUM				= 100;
    const int HANGNUM				= 100;

    public GameObject m_Obj;
    GameObject m_OrgMesh;
	SkinnedMeshRenderer m_Renderer;
    Texture2D tex_;
	Mesh m_Mesh;

    private void Create()
    {

        if (m_Obj != null)
        {
            return;
        }
        m_Obj = new GameObject("SkinSphere");
        Mesh mesh = new Mesh();
        m_Obj.AddComponent<SkinnedMeshRenderer>();
        m_Renderer = m_Obj.GetComponent<SkinnedMeshRenderer>();	
        Vector3[] vertices = new Vector3[10000];	
        for (int i = 0; i < LIENUM; i++)			
        {
            for (int j = 0; j < HANGNUM; j++)		
            {		
                // Row i sweeps the polar angle PI*i/99 and column j sweeps the azimuth 2*PI*j/99
                // on a unit sphere. So i=0 gives the top pole (0,1,0), i=99 gives the bottom pole,
                // and column 99 lands back on column 0.
                vertices[i * HANGNUM + j] = new Vector3(Mathf.Sin(PI * i / 99) * Mathf.Sin(2 * PI * j / 99), Mathf.Cos(PI * i / 99), Mathf.Sin(PI * i / 99) * Mathf.Cos(2 * PI * j / 99));
            }
        }
        mesh.vertices = vertices;
        Vector2[] uv = new Vector2[10000];
        for (int i = 0; i < LIENUM; i++)
        {
            for (int j = 0; j < HANGNUM; j++)
            {
                // u falls by 2/99 per column: j=0 gives 1, j=49 gives about 0.01, and j=99 gives
                // -1. Vertex columns 0 to 49, the only ones the triangles below use, therefore
                // span u from 1 down to about 0.01.
                uv[i * HANGNUM + j] = new Vector2(1 - j * 1.0f / 99 * 2, 1 - i * 1.0f / 99);
            }
        }
        mesh.uv = uv;
        int[] triangles = new int[6 * 99 * 99];	
        for (int i = 0; i < 99; i++)
        {
            for (int j = 0; j < 49; j++)
            {
                // Each quad takes 6 indices, so k steps by 6 per column and by 594 per row; for
                // example, i=1, j=2 gives k=(198+4)*3=606. Only quads j=0..48 are written, joining
                // vertex columns 0 to 49, and slots that are never written keep 0.
                int k = (i * 2 * 99 + j * 2) * 3;
				// Two triangles per quad, with corners (i,j),(i+1,j),(i,j+1) and
				// (i+1,j+1),(i,j+1),(i+1,j).
				triangles[k] = i * HANGNUM + j;
				triangles[k + 1] = (i + 1) * HANGNUM + j;
				triangles[k + 2] = i * HANGNUM + j + 1;
				triangles[k + 3] = (i + 1) * HANGNUM + j + 1;
				triangles[k + 4] = i * HANGNUM + j + 1;
				triangles[k + 5] = (i + 1) * HANGNUM + j;
            }
        }
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        // Shader.Find looks the shader up by name at run time, and the new material is attached
        // through sharedMaterial.
        m_Renderer.sharedMaterial = new Material(Shader.Find("Custom/Unlit_SphereInside"));
        tex_ = new Texture2D(400, 400, TextureFormat.RGB24,false);
        tex_.Apply();
        m_Renderer.sharedMaterial.SetTexture("_MainTex", (Texture2D)Resources.Load("Texture/skybox.jpg")) ;
        BoneWeight[] weights = new BoneWeight[10000];	          
        // Vertices 0-4949 follow bone 0 and vertices 4950-9999 follow bone 1. The third loop then
        // moves the 100 vertices 4950-5049 to bone 2, so it has to run after the second loop.
        for (int i = 0; i < 4950; ++i)
        {
            weights[i].boneIndex0 = 0;
            weights[i].weight0 = 1.0f;
        }
        for (int i = 4950; i < 10000; ++i)
        {
            weights[i].boneIndex0 = 1;
            weights[i].weight0 = 1.0f;
        }
        for (int i = 4950; i < 5050; ++i)
        {
            weights[i].boneIndex0 = 2;
            weights[i].weight0 = 1.0f;
        }
        mesh.boneWeights = weights;		
        Transform[] bones = new Transform[3];			   	
        Matrix4x4[] bindPoses = new Matrix4x4[3];	
        // Three child bones sit at local y +1, -1 and 0. Each bind pose maps mesh space into that
        // bone's space as it stands now, so a bone left at its starting pose leaves its vertices
        // where they are.
        bones[0] = new GameObject("Lower").transform;
        bones[0].parent = m_Obj.transform;	
        bones[0].localRotation = Quaternion.identity;	
        bones[0].localPosition = new Vector3(0.0f, 1.0f, 0.0f);		
        bindPoses[0] = bones[0].worldToLocalMatrix * m_Obj.transform.localToWorldMatrix; 	
		
        bones[1] = new GameObject("Upper").transform;	
        bones[1].parent = m_Obj.transform;	
        bones[1].localRotation = Quaternion.identity;	
        bones[1].localPosition = new Vector3(0.0f, -1.0f, 0.0f);
        bindPoses[1] = bones[1].worldToLocalMatrix * m_Obj.transform.localToWorldMatrix;
        bones[2] = new GameObject("Middle").transform;
        bones[2].parent = m_Obj.transform;
        bones[2].localRotation = Quaternion.identity;
        bones[2].localPosition = Vector3.zero;
        bindPoses[2] = bones[2].worldToLocalMatrix * m_Obj.transform.localToWorldMatrix;
        // Scaling comes after the bind poses are taken; because the bones are children of m_Obj,
        // the scale applies to the mesh and the bones together.
        m_Obj.transform.localScale = new Vector3(5,5,5);
        // Reading Renderer.material gives this renderer its own copy of the shared material, and
        // the texture is set on that copy.
        m_Obj.GetComponent<Renderer>().material.SetTexture("_MainTex", (Texture2D)Resources.Load("Texture/skybox"));   
        // Bones, bind poses and the mesh are handed over last, after the weights are in place.
        m_Renderer.bones = bones;
        mesh.bindposes = bindPoses;
        m_Renderer.sharedMesh = mesh;
	}
}
