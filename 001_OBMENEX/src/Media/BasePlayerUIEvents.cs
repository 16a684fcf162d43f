/*
 * Declares the delegate signatures the player UI uses to report user actions to a subscribing
 * controller: pause or resume, caption toggle and timing offset, mute, seek fraction, volume
 * level, and restoring the controls when the end panel closes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Media
{
    public delegate void PlayStateChangeEvent(bool bPause);                                 //播放状态改变事件
    public delegate void CapationToggleEvent(bool bChecked);                                //字幕开关事件
    public delegate void CapationVerifyEvent(float delta);                                  //字幕时间调整事件
    public delegate void SoundSwitchEvent(bool turnOff);                                    //音量开关事件
    public delegate void VideoProgressDragEvent(float precent);                             //视频播放拖拽
    public delegate void VolumeChangedEvent(int value);                                     //音量调节事件
    public delegate void NoticeCloseVideoEndPanel();                                        //视频播放完毕后，控制UI恢复
}
