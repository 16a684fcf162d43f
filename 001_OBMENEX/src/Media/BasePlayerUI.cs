/*
 * Defines the contract between a media player and its control view. The player calls the abstract
 * methods to push progress, buffer, volume, pause, end and title into the view. The view reports
 * the user's actions by invoking the public delegate fields, which the player assigns and
 * ResetEvents nulls. Shared helpers format millisecond times, run an action after a delay through
 * a coroutine, and test whether a mouse release landed on UI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

namespace Media
{

    public abstract class BasePlayerUI : MonoBehaviour
    {
        /// <summary>
        /// Assigned by the player and invoked by the view when the user acts; a null field means
        /// nothing is listening.
        /// </summary>
        public PlayStateChangeEvent playStateChangeEvent;
        public VideoProgressDragEvent videoProgressDragEvent;
        public CapationToggleEvent capationToggleEvent;     //字幕开关
        public CapationVerifyEvent capationVerifyEvent;
        public VolumeChangedEvent volumeChangedEvent;       //音量条 改值
        public SoundSwitchEvent soundSwitchEvent;           //静音开关

        /// <summary>
        /// Drops the player's handlers from the five delegates it lists.
        /// </summary>
        public void ResetEvents()
        {
            this.playStateChangeEvent = null;
            this.videoProgressDragEvent = null;
            this.capationToggleEvent = null;
            this.capationVerifyEvent = null;
            this.volumeChangedEvent = null;
        }



        /// <summary>
        /// 更新视频播放进度滑块 和播放时间
        /// </summary>
        /// <param name="current"></param>
        /// <param name="total"></param>
        public abstract void UpdateVideoSliderPrecent(int current, int total);

        /// <summary>
        /// 更新缓冲条
        /// </summary>
        public abstract void UpdateVideoBufferPrecent(float precent);

        /// <summary>
        /// 更新声音
        /// </summary>
        /// <param name="precent"></param>
        public abstract void UpdateVolumePrecent(float precent);



        /// <summary>
        /// 显示播放结束面板
        /// </summary>
        public abstract void ShowVideoEndPanel();

        /// <summary>
        /// 更改当前播放器状态
        /// </summary>
        /// <param name="isPause">视图的播放状态 播放或者暂停</param>
        public abstract void ChangePlayStates(bool isPause);

        /// <summary>
        /// 设置媒体文件名
        /// </summary>
        /// <param name="mediaName"></param>
        public abstract void SetMediaName(string mediaName);

        /// <summary>
        /// 更改缓冲条状态
        /// </summary>
        /// <param name="isOpen"></param>
        public abstract void ChangeBufferSliderState(bool isOpen);

        /// <summary>
        /// 更新静音按钮状态
        /// </summary>
        /// <param name="turnOff"></param>
        public abstract void UpdateSoundOn_OffState(bool turnOff);


        /// <summary>
        /// 切换到另一个场景时，根据类型显示对应的UI界面
        /// </summary>
        public abstract void SwitchUI(MEDIA_TYPE type);




        #region Public Method


        /// <summary>
        /// 把毫秒格式化
        /// </summary>
        /// <param name="millseconds">毫秒</param>
        /// <returns>字符串</returns>
        public string FormatLeftTime(int millseconds)
        {
            // 把 millisencond 转化成 time span
            TimeSpan ts = TimeSpan.FromMilliseconds(millseconds);
            // 使用 pattern 进行格式化
            StringBuilder sb = new StringBuilder();
            // Hours appear only when nonzero: 65000 ms gives 01:05 and 3725000 ms gives 01:02:05.
            // Hours is the 0 to 23 part of the span, so whole days drop out: 90000000 ms (25 h)
            // gives 01:00:00.
            if (ts.Hours > 0)
            {
                sb.AppendFormat("{0:D2}:", ts.Hours);
            }
            sb.AppendFormat("{0:D2}:", ts.Minutes);
            sb.AppendFormat("{0:D2}", ts.Seconds);
            return sb.ToString();
        }

        /// <summary>
        /// Runs the action on the main thread after delay seconds through a coroutine on this
        /// component; WaitForSeconds uses scaled time, and the action does not run if the object is
        /// disabled or destroyed first.
        /// </summary>
        public void DelayInvoke(float delay, Action action)
        {
            StartCoroutine(_DelayInvoke(delay, action));
        }

        IEnumerator _DelayInvoke(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            action.Invoke();
        }

        /// <summary>
        /// 判断是否点击在UI上
        /// </summary>
        /// <returns></returns>
        public bool IsClickUI()
        {
            // True only in the frame the left button is released over a UI object;
            // BakePlayerUICtrl.Update uses it to restart the bar countdown.
            if (Input.GetMouseButtonUp(0) && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
