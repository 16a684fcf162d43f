using Media;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows one picture from MediaInfo on the projection surface. A .bmp is decoded by BitMap, since
/// Unity's loader reads no BMP; anything else goes through WWW.texture.
/// </summary>
public class PictureCtrl : BaseCtrl, IPlayer
{
    BasePlayerUI m_UICtrl;
    public GameObject uiPart;

    void Awake()
    {
        m_UICtrl = uiPart.GetComponent<BasePlayerUI>();
    }

    public void PlayMedia(MediaInfo info)
    {
        // The projection shows a black texture until the picture is loaded.
        base.PlayMedia(info);
        m_UICtrl.SwitchUI(MEDIA_TYPE.PICTURE);
        m_UICtrl.SetMediaName(info.name);
        StartCoroutine(LoadPicture(info));
    }

    IEnumerator LoadPicture(MediaInfo info)
    {
        // A local path becomes a file:// URL; an online one is a URL already.
        string url = info.online ? info.path : new Uri(info.path).AbsoluteUri;
        Logger.LogFormat("load picture:{0}", url);
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Logger.LogFormat("加载图片出错：{0}", www.error);
            yield break;
        }

        Texture2D tex = null;
        try
        {
            if (info.path.ToLower().EndsWith(".bmp"))
            {
                tex = new BitMap().ParseBmp(www.bytes);
            }
            else
            {
                tex = www.texture;
            }
        }
        catch (Exception exp)
        {
            Logger.LogFormat("解析图片出错：{0}", exp.Message);
            yield break;
        }
        finally
        {
            www.Dispose();
        }
        tex.name = info.name;
        Logger.LogFormat("picture size:{0}x{1}", tex.width, tex.height);
        mProjectee.UpdateTex(tex);
    }
}
