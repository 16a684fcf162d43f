using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows 3D resource files. Each file is loaded once, under a root object of its own that stays
/// hidden until the file is played; playing fits the main camera to it.
/// </summary>
public class Loader : MonoBehaviour
{
    /// <summary>
    /// Set by BootLoader before ModelScene loads; Start plays it.
    /// </summary>
    public static string FileFullName;

    private Dictionary<string, GameObject> m_Models = new Dictionary<string, GameObject>();
    private GameObject m_Current;

    void Start()
    {
        if (!string.IsNullOrEmpty(FileFullName))
        {
            PlayModel(FileFullName);
        }
    }

    /// <summary>
    /// 预加载
    /// </summary>
    public void LoadModel(string file)
    {
        Load(file);
    }

    private GameObject Load(string file)
    {
        GameObject root;
        if (m_Models.TryGetValue(file, out root))
        {
            return root;
        }
        AssetBundle bundle = AssetBundle.LoadFromFile(file);
        if (bundle == null)
        {
            _Log.Error(this, "Can't load model file:{0}", file);
            return null;
        }
        // Named "New Game Object", the name ShakeObject looks for.
        root = new GameObject();
        foreach (GameObject asset in bundle.LoadAllAssets<GameObject>())
        {
            GameObject model = Instantiate(asset, Vector3.zero, Quaternion.identity) as GameObject;
            model.transform.parent = root.transform;
        }
        bundle.Unload(false);
        root.SetActive(false);
        m_Models[file] = root;
        _Log.Info(this, "Model loaded:{0}", file);
        return root;
    }

    /// <summary>
    /// 播放
    /// </summary>
    public void PlayModel(string file)
    {
        GameObject root = Load(file);
        if (root == null)
        {
            return;
        }
        if (m_Current != null && m_Current != root)
        {
            m_Current.SetActive(false);
        }
        root.SetActive(true);
        m_Current = root;
        float distance = Camera.main.GetComponent<CameraViewTransform>().init(root.transform);
        _Log.Info(this, "Play model:{0}, camera distance:{1}", file, distance);
    }
}
