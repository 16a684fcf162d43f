using UnityEngine;

/// <summary>
/// 播放器接口
/// </summary>
public interface IPlayer
{
    /// <summary>
    /// VideoCtrl creates a new VLC player on every call.
    /// </summary>
    void PlayMedia(MediaInfo info);
}
