/*
 * Holds one media item's name, type, layout, path and online flag, filled from a JSON string by
 * the string constructor. Failures are only logged. An empty string or a parse error leaves any
 * fields not yet read at their defaults, and a missing local file is reported but its path is
 * still kept. passedTime is never read from the JSON.
 */
using System;
using UnityEngine;

public class MediaInfo
{
    /// <summary>
    /// 当前播放的文件名称
    /// </summary>
    public string name = string.Empty;

    /// <summary>
    /// 媒体类型
    /// </summary>
    public MEDIA_TYPE mediaType;

    /// <summary>
    /// 播放模式
    /// </summary>
    public MEDIA_LAYOUT_TYPE mediaLayoutType = MEDIA_LAYOUT_TYPE.NORMAL;

    /// <summary>
    /// 播放的路径
    /// </summary>
    public string path = string.Empty;

    /// <summary>
    /// 过去的时间
    /// </summary>
    public int passedTime;

    /// <summary>
    /// 是否为在线资源
    /// </summary>
    public bool online;

    public MediaInfo()
    {

    }

    public MediaInfo(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            Logger.Log("!!!!!!!!!!!!!!!!!!!!媒体信息不正确!!!!!!!!!!!!!!!!!!!!!!");
        }

        try
        {
            var json = MyJson.Parse(str);
            Logger.Log(json.ToString());

            name = json.GetDictItem("name").AsString();
            // Integers are cast to the enums without a range check, so an unknown number becomes
            // an unnamed enum value.
            mediaType = (MEDIA_TYPE)json.GetDictItem("media_type").AsInt();
            mediaLayoutType = (MEDIA_LAYOUT_TYPE)json.GetDictItem("media_layout_type").AsInt();
            online = json.GetDictItem("online").AsBool();

            path = json.GetDictItem("path").AsString();
            if (!online && !System.IO.File.Exists(path))
            {
                Logger.LogFormat("目标文件不存在：{0}", path);
            }
        }
        catch (Exception exp)
        {
            Logger.LogFormat("解析参数出错：{0}", exp.Message);
        }
    }

}
