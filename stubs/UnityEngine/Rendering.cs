// Stand-in for Unity's rendering-side types (UnityEngine): meshes, textures, materials, renderers,
// cameras, Physics.Raycast against renderer bounds, sprites, a plain AssetBundle, GUI.Button and
// layers. Nothing is drawn: the data is kept so that the project's code can compute with it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
    /// <summary>
    /// Keeps mesh, texture, material and renderer data as plain arrays and fields so that code can
    /// read them back. Renderer.bounds turns a mesh's local box into a world box through the
    /// transform matrix, and Physics.Raycast tests rays against those boxes. Texture2D keeps RGB24
    /// bytes from LoadRawTextureData raw until the first pixel read converts them. AssetBundle
    /// builds its GameObject from OBJ text and removes it from GameObject.all, so scene searches
    /// miss it.
    /// </summary>
    public struct BoneWeight
    {
        public int boneIndex0;
        public float weight0;
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        int[] m_Triangles = new int[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        Matrix4x4[] m_Bindposes = new Matrix4x4[0];

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
        /// <summary>
        /// Indices are not checked against the vertex count here, where Unity rejects triangles
        /// that point past the vertices.
        /// </summary>
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
        public BoneWeight[] boneWeights { get { return (BoneWeight[])m_BoneWeights.Clone(); } set { m_BoneWeights = (BoneWeight[])value.Clone(); } }
        public Matrix4x4[] bindposes { get { return (Matrix4x4[])m_Bindposes.Clone(); } set { m_Bindposes = (Matrix4x4[])value.Clone(); } }
        public int vertexCount { get { return m_Vertices.Length; } }

        public Bounds bounds
        {
            get
            {
                if (m_Vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                var b = new Bounds(m_Vertices[0], Vector3.zero);
                foreach (var v in m_Vertices) b.Encapsulate(v);
                return b;
            }
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        /// <summary>Appends the meshes' vertices, uvs and triangles; with useMatrices each is moved by its transform.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            // mergeSubMeshes is ignored and source normals are not carried over: normals are
            // recomputed from the triangles, unlike Unity, which copies them.
            var verts = new List<Vector3>(); var uvs = new List<Vector2>(); var tris = new List<int>();
            foreach (var ci in combine)
            {
                int offset = verts.Count;
                verts.AddRange(useMatrices ? ci.mesh.m_Vertices.Select(v => ci.transform.MultiplyPoint3x4(v)) : ci.mesh.m_Vertices);
                uvs.AddRange(ci.mesh.m_Uv);
                tris.AddRange(ci.mesh.m_Triangles.Select(t => t + offset));
            }
            m_Vertices = verts.ToArray(); m_Uv = uvs.ToArray(); m_Triangles = tris.ToArray();
            RecalculateNormals();
        }

        internal Mesh Copy()
        {
            var m = (Mesh)MemberwiseClone();
            m.name = name + " Instance";
            return m;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4 }

    /// <summary>Keeps its pixels, rows from the bottom as in Unity.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;
        byte[] raw;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; this.format = format;
            pixels = new Color[width * height];
            name = "";
        }

        static Texture2D s_Black;
        public static Texture2D blackTexture
        {
            get
            {
                if (s_Black == null)
                {
                    s_Black = new Texture2D(4, 4) { name = "UnityBlack" };
                    s_Black.SetPixels(Enumerable.Repeat(Color.black, 16).ToArray());
                }
                return s_Black;
            }
        }

        Color[] Pixels
        {
            get
            {
                if (raw != null)
                {
                    for (int i = 0; i < pixels.Length; i++)
                        pixels[i] = new Color(raw[i * 3] / 255f, raw[i * 3 + 1] / 255f, raw[i * 3 + 2] / 255f, 1f);
                    raw = null;
                }
                return pixels;
            }
        }

        public Color GetPixel(int x, int y) { return Pixels[y * width + x]; }
        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(Pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != width * height) throw new ArgumentException("SetPixels: the array size does not match the texture");
            raw = null;
            Array.Copy(colors, pixels, colors.Length);
        }
        /// <summary>
        /// Does nothing, where Unity uploads the pixels to the GPU; reads here already see every
        /// SetPixels call.
        /// </summary>
        public void Apply() { }

        /// <summary>RGB24 bytes, rows from the bottom.</summary>
        public void LoadRawTextureData(byte[] data)
        {
            // Only RGB24 textures are accepted here, while Unity loads raw data for any format
            // whose size matches.
            if (format != TextureFormat.RGB24 || data.Length < width * height * 3)
                throw new ArgumentException("LoadRawTextureData: not enough data");
            raw = data;
        }

        /// <summary>A PNG or JPG; the texture takes its size.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            width = img.Width; height = img.Height; raw = null;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int s = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(img.Data[s] / 255f, img.Data[s + 1] / 255f, img.Data[s + 2] / 255f, img.Data[s + 3] / 255f);
                }
            return true;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new Shader, where Unity returns null for a name it does not know.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source) : this(source.shader)
        {
            foreach (var p in source.textures) textures[p.Key] = p.Value;
        }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
    }

    public class Renderer : Component
    {
        Material m_Shared;
        bool m_Instanced;
        public bool enabled = true;
        public Material sharedMaterial { get { return m_Shared; } set { m_Shared = value; m_Instanced = false; } }
        /// <summary>The renderer's own copy of its material, made on first use, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Shared = m_Shared == null ? new Material(Shader.Find("Standard")) : new Material(m_Shared);
                    m_Instanced = true;
                }
                return m_Shared;
            }
            set { m_Shared = value; m_Instanced = true; }
        }
        internal virtual Mesh RenderedMesh { get { var f = GetComponent<MeshFilter>(); return f == null ? null : f.sharedMesh; } }

        /// <summary>World-space box around the mesh.</summary>
        public Bounds bounds
        {
            get
            {
                Mesh mesh = RenderedMesh;
                Matrix4x4 m = transform.localToWorldMatrix;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = mesh.bounds;
                var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 c = new Vector3((i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z);
                    b.Encapsulate(m.MultiplyPoint3x4(c));
                }
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones;
        public Mesh sharedMesh;
        internal override Mesh RenderedMesh { get { return sharedMesh; } }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Own;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Own = false; } }
        /// <summary>The filter's own copy of its mesh, made on first read, as in Unity.</summary>
        public Mesh mesh
        {
            get
            {
                if (!m_Own && m_Mesh != null) { m_Mesh = m_Mesh.Copy(); m_Own = true; }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Own = true; }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public int cullingMask = -1;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return GameObject.all.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        float Aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>A screen point (pixels, z = distance from the camera) in world space.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z, w = h * Aspect;
            Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 far = ScreenToWorldPoint(new Vector3(p.x, p.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Transform transform;
    }

    public static class Physics
    {
        /// <summary>The nearest active renderer whose bounds the ray meets.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            bool any = false;
            foreach (var r in GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Renderer>()))
            {
                float d;
                if (r.enabled && r.bounds.IntersectRay(ray, out d) && d < hit.distance)
                {
                    hit = new RaycastHit { distance = d, point = ray.GetPoint(d), transform = r.transform };
                    any = true;
                }
            }
            return any;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is ignored here, where Unity keeps it on the sprite.
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    /// <summary>
    /// Plain: the engine's bundle format is not rebuilt. A bundle here is a Wavefront OBJ text file
    /// (v, vt, f lines); its one asset is a GameObject holding that mesh. Kept hidden, outside the scene,
    /// as an asset is.
    /// </summary>
    public class AssetBundle : Object
    {
        GameObject asset;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            var verts = new List<Vector3>(); var uvs = new List<Vector2>(); var tris = new List<int>();
            try
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] p = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (p.Length == 0) continue;
                    Func<int, float> f = i => float.Parse(p[i], CultureInfo.InvariantCulture);
                    if (p[0] == "v") verts.Add(new Vector3(f(1), f(2), f(3)));
                    else if (p[0] == "vt") uvs.Add(new Vector2(f(1), f(2)));
                    else if (p[0] == "f")
                        for (int i = 2; i + 1 < p.Length; i++)
                            foreach (int k in new[] { 1, i, i + 1 })
                                tris.Add(int.Parse(p[k].Split('/')[0]) - 1);
                }
            }
            catch (FormatException) { return null; }
            if (verts.Count == 0 || tris.Any(t => t < 0 || t >= verts.Count)) return null;
            var mesh = new Mesh { name = Path.GetFileNameWithoutExtension(path) };
            mesh.vertices = verts.ToArray();
            mesh.uv = uvs.Count == verts.Count ? uvs.ToArray() : new Vector2[verts.Count];
            mesh.triangles = tris.ToArray();
            mesh.RecalculateNormals();
            var go = new GameObject(mesh.name);
            GameObject.all.Remove(go);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>();
            return new AssetBundle { asset = go, name = mesh.name };
        }

        public T[] LoadAllAssets<T>() where T : Object { return new[] { asset }.OfType<T>().ToArray(); }
        /// <summary>
        /// Does nothing, where Unity frees the bundle and, with true, the assets loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public static class GUI
    {
        /// <summary>Stand-in only: a click (GUI coordinates) that the GUI.Button under it answers in the next OnGUI.</summary>
        public static Vector2? click;
        public static bool Button(Rect position, string text) { return click.HasValue && position.Contains(click.Value); }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };
        /// <summary>Stand-in only: the project's own layers, as its settings name them.</summary>
        public static void SetLayerName(int layer, string name) { layers[name] = layer; }
        public static int NameToLayer(string name) { int l; return layers.TryGetValue(name, out l) ? l : -1; }
    }
}
