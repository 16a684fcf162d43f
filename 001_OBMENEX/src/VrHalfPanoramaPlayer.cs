/*
 * Switches the panorama shown by the projection manager between projection types and layouts.
 * Awake takes the manager from LProjectee_Toolkit; each press of the OnGUI button advances
 * curImgIndex through five states and projects a texture from pic, while ExCgImg loads an image
 * from a path and hands it to AdjustProjectee, which picks a projection from the current
 * curImgIndex.
 */
using UnityEngine;
using System.Collections;
using OBMENEX;
public class VrHalfPanoramaPlayer : MonoBehaviour {

    Material m_Playermt = null;
    private Texture2D m_Texture;
    public Texture2D[] pic;
    /// <summary>
    /// Cycles 0 to 4 with button presses and also selects the projection for images loaded by
    /// LoadImg.
    /// </summary>
    private int curImgIndex = 0;
    private ILProjectee projectManager;
    /// <summary>
    /// 唤醒回调处理
    /// </summary>
    void Awake()
    {
        projectManager = LProjectee_Toolkit.ProjectManager;
    }
    void Start()
    {

    }
    /// <summary>
    /// 每帧调用
    /// </summary>
    void Update()
    {
    }
    void OnGUI()
    {
        if (GUI.Button(new Rect(100, 100, 100, 100),"HELLO WORLD"))
        {
            // Each branch sets the next state and projects; pic must hold at least five textures
            // since index 4 is used.
            if (curImgIndex == 0)
            {
                curImgIndex = 1;
                projectManager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, PROJECT_TYPE.SPHERE_180, pic[1]);
            }else if (curImgIndex == 1)
            {
                curImgIndex = 2;
                projectManager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, PROJECT_TYPE.CYLINDER_180_DUAL, pic[2]);
            }else if (curImgIndex == 2)
            {
                curImgIndex = 3;
                projectManager.SetProjectee(IMG_LAYOUT_FORMAT.DUAL_TB, PROJECT_TYPE.CYLINDER_360, pic[0]);
            }else if (curImgIndex == 3)
            {
                curImgIndex = 4;
                projectManager.SetProjectee(IMG_LAYOUT_FORMAT.DUAL_TB, PROJECT_TYPE.SPHERE_180_DUAL, pic[1]);
            }else if (curImgIndex == 4)
            {
                curImgIndex = 0;
                projectManager.SetProjectee(IMG_LAYOUT_FORMAT.DUAL_LR, PROJECT_TYPE.CUBE_DUAL, pic[4]);
            }
        }
    }

    /// <summary>
    /// 初始化半圆球播放器
    /// </summary>
    public void InitHalfPanoramaPlayer(string filename)
    {

    }


    public void ExCgImg(string path)
    {
        StartCoroutine(LoadImg(path));
    }

    IEnumerator LoadImg(string path)
    {
        // An empty path is only logged; the request still runs.
        if (path == string.Empty)
        {
            Debug.Log("图片路径为空!");
        }
        // Records the start time so the log after the yield shows how long the load took in
        // seconds.
        float curtime = Time.realtimeSinceStartup;
        WWW www = new WWW(path);
        yield return www;
        Debug.Log(Time.realtimeSinceStartup - curtime);
        if (www.error != null)
        {
            Debug.Log("Network Error !" + www.error);
        }
        else
        {
            m_Texture = www.texture;
            AdjustProjectee(m_Texture);
        }
        // Disposes the request on both the error and success paths.
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// 贴图处理
    /// </summary>
    /// <param name="tex">已加载好的贴图</param>
    private void AttachTexture(Texture2D tex)
    {
        Resources.UnloadUnusedAssets();
        HalfPanorameBoll.Instance().m_Obj.GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
    }

    /// <summary>
    /// States 3 and 4 match no branch, so a loaded image is not projected while curImgIndex holds
    /// them.
    /// </summary>
    private void AdjustProjectee(Texture2D  tex)
    {
        if (curImgIndex == 1)
        {
            projectManager.SetProjectee(IMG_LAYOUT_FORMAT.DUAL_TB, PROJECT_TYPE.SPHERE_180_DUAL, tex);
        }else if (curImgIndex == 2)
        {
            projectManager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, PROJECT_TYPE.SPHERE_360, tex);
        }else if (curImgIndex == 0)
        {
            projectManager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, PROJECT_TYPE.SPHERE_180, tex);
        }
    }
}
