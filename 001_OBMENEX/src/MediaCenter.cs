/*
 * Starts playback for the media described by the static MediaInfo, which must be set before this
 * component wakes. Awake switches to full screen at the current resolution and activates the
 * video_player or picture_player child by media type. It takes that child's player component as
 * IPlayer and calls PlayMedia. Any exception on that path, such as a null MediaInfo or a missing
 * child, is caught and logged, and no player is started.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;


public class MediaCenter : MonoBehaviour {

    private static MediaInfo sMediaInfo;
    public static MediaInfo MediaInfo
    {
        get
        {
            return sMediaInfo;
        }
        set
        {
            sMediaInfo = value;
        }
    }

    private IPlayer mPlayer;

	void Awake ()
	{
        Resolution resolution = Screen.currentResolution;
        Screen.SetResolution(resolution.width, resolution.height, true, resolution.refreshRate);

	    try
	    {
            if (sMediaInfo.mediaType == MEDIA_TYPE.VIDEO)
            {
                //启动播放视频的组件
                Logger.Log("init video player");
                var player = transform.Find("video_player");
                player.gameObject.SetActive(true);
                mPlayer = player.GetComponent<VideoCtrl>();
            }
            else if (sMediaInfo.mediaType == MEDIA_TYPE.PICTURE)
            {
                //启动播放图片的组件
                Logger.Log("init picture player");
                var player = transform.Find("picture_player");
                player.gameObject.SetActive(true);
                mPlayer = player.GetComponent<PictureCtrl>();
            }
            else
            {
                Logger.Log("no player");
            }

            // Stays null for any media type other than video or picture, so nothing is played.
            if (mPlayer != null)
            {
                Logger.LogFormat("play :{0}", sMediaInfo.name);
                mPlayer.PlayMedia(sMediaInfo);
            }

        }
	    catch (Exception exp)
	    {
	        Logger.LogFormat("启动Player出错：{0}" , exp.Message);
	    }
    }

    void Start () {

    }
	
    void OnDestroy()
    {

    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            Logger.Log("失去焦点。。。。");
        }
    }
}
