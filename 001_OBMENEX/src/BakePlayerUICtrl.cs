/*
 * Drives the on-screen controls of a media player: a top bar with the title and a back button that
 * quits, a bottom bar with time labels, a progress slider and volume controls, and a central
 * play/replay button. The player pushes state in through the BasePlayerUI overrides (times,
 * buffer, volume, pause, end, title) and receives the user's actions back through the inherited
 * delegate fields. Awake finds the child objects, then SwitchUI must be called with the media
 * type; for video it wires the listeners and snaps the bars hidden. Each frame Update runs a
 * 5-second countdown that slides the shown bars out. A swipe or a click on UI restarts it, and a
 * tap shows the bars, pauses or resumes depending on the pause and end flags.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Media;
using System.Collections;
using System.Collections.Generic;

public class BakePlayerUICtrl : BasePlayerUI
{
    /// <summary>
    /// Decides what OnClickPlayAndReplayBtn does: e_Play resumes a paused video, while e_Resume is
    /// set by ShowVideoEndPanel, restarts after the end and then falls back to e_Play.
    /// </summary>
    private enum PlayBtnState
    {
        e_None,
        e_Play,  //  播放按钮
        e_Resume,   //播放结束后  从重头播放按钮
    }


    private Text m_CurVideoTime;    //视频的播放进度时间
    private Text m_TotalVideoTime;
    private Transform m_ProgressSlider;

    private VRVideoSlider m_VideoSlider;//视频播放进度滑动条


    private Slider m_VolumeSlider;  //声音 音量滑动条 vr工程
    private Text m_VolumeTxt;

    private Transform m_TopBar;
    private Text m_VideoName;
    private Transform m_BottomBar;


    private Button m_PlayBtn;
    private Button m_BackBtn;
    private Button m_VolumeBtn;

    /// <summary>
    /// Current slide animations of the two bars; a running one is killed before a new slide starts,
    /// so the new one does not compete with it for anchoredPosition.
    /// </summary>
    private Tweener topBarTween;
    private Tweener BottomBarTween;


    /// <summary>
    /// Anchored positions for the shown and hidden bars, computed once in InitUI from the bar
    /// heights.
    /// </summary>
    private Vector2 m_TopBarShowPos = Vector2.zero;
    private Vector2 m_BottomBarShowPos = Vector2.zero;
    private Vector2 m_TopBarHidePos = Vector2.zero;
    private Vector2 m_BottomBarHidePos = Vector2.zero;

    private float m_fTopBarHeight;
    private float m_fBottomBarHeight;

    /// <summary>
    /// Seconds the bars have stayed shown without input; HideBarWhenTimeOver slides them out once
    /// this passes 5.
    /// </summary>
    private float m_fWaitTime = 0f;

    /// <summary>
    /// Set as soon as a slide starts, not when it finishes; it chooses between showing the bars and
    /// pausing in OnOneTap, and it gates the hide countdown.
    /// </summary>
    private bool IsBarShowed = false;
    /// <summary>
    /// videoPaused and videoEnd pick the branch in OnOneTap; while videoEnd is true, taps do
    /// nothing.
    /// </summary>
    private bool videoPaused = false;

    private PlayBtnState playBtnState = PlayBtnState.e_Play;

    private bool videoEnd = false;
    /// <summary>
    /// Mirrors the mute icon: ClickVolumeBtn flips it and reports the new value, and
    /// UpdateSoundOn_OffState sets it from the player.
    /// </summary>
    private bool soundOff = false;

    /// <summary>
    /// Set by SwitchUI; taps are ignored unless it is VIDEO.
    /// </summary>
    private MEDIA_TYPE m_curMediaType;


    void Awake()
    {
        InitUI();
    }

    void Start()
    {
    }

    /// <summary>
    /// True from the first swipe event until a frame after the swipe ends; while it is set, Update
    /// keeps the hide countdown at zero.
    /// </summary>
    bool isDrag = false;

    /// <summary>
    /// Each frame, a mouse release over UI or an ongoing swipe restarts the countdown; otherwise
    /// the countdown advances and may hide the bars.
    /// </summary>
    void Update()
    {
        if (IsClickUI() || isDrag)
        {
            ResetShowBarTime();
        }
        else
        {
            HideBarWhenTimeOver();
        }
    }

    /// <summary>
    /// Tap cycle for video: hidden bars while playing shows the bars, shown bars while playing
    /// pauses, and paused but not ended resumes. After the end, no branch matches and the tap has
    /// no effect, so replay goes through the play button.
    /// </summary>
    void OnOneTap(Gesture gesture)
    {
        if (m_curMediaType != MEDIA_TYPE.VIDEO)
            return;
        if (IsBarShowed == false && videoPaused == false && videoEnd == false)
        {
            ResetShowBarTime();
            ShowBarAction();
        }
        else if (IsBarShowed == true && videoPaused == false && videoEnd == false)
        {
            ResetShowBarTime();
            PauseVideo();

        }
        else if (videoPaused == true && videoEnd == false)
        {
            ResetShowBarTime();
            OnClickPlayAndReplayBtn();
            Debug.LogWarning("continue !!");
        }






    }

    void OnDoubleTap(Gesture gesture)
    {
        Debug.LogWarning(" %%%% double tap %%%%%%");
    }

    /// <summary>
    /// EasyTouch events are static, so the handlers are attached while enabled and detached on
    /// disable to stop them calling a disabled object.
    /// </summary>
    void OnEnable()
    {
        EasyTouch.On_Swipe += OnDrag;
        EasyTouch.On_SwipeEnd += EasyTouch_On_SwipeEnd;
        EasyTouch.On_SimpleTap += OnOneTap;
        EasyTouch.On_DoubleTap += OnDoubleTap;
    }

    void OnDisable()
    {
        EasyTouch.On_Swipe -= OnDrag;
        EasyTouch.On_SwipeEnd -= EasyTouch_On_SwipeEnd;
        EasyTouch.On_SimpleTap -= OnOneTap;
        EasyTouch.On_DoubleTap -= OnDoubleTap;
    }

    void OnDrag(Gesture gesture)
    {
        isDrag = true;
    }

    void EasyTouch_On_SwipeEnd(Gesture gesture)
    {
        StartCoroutine(lazySetDragEnd());
    }

    /// <summary>
    /// yield return 1 waits one frame, so isDrag is cleared a frame after the swipe ends rather
    /// than at once, and the countdown stays at zero through the end of the gesture.
    /// </summary>
    IEnumerator lazySetDragEnd()
    {
        yield return 1;
        isDrag = false;
    }


    /// <summary>
    /// Looks up the bars, labels, sliders and buttons by child path, then derives the slide
    /// positions. Each bar moves by its full height between shown and hidden: for a top bar 80
    /// high, shown is (0, -40) and hidden is (0, 40), and the bottom bar mirrors this with the
    /// signs swapped.
    /// </summary>
    private void InitUI()
    {
        m_TopBar = transform.FindChild("TopBar");
        m_BottomBar = transform.FindChild("BottomBar");


        m_BackBtn = transform.Find("TopBar/BackBtn").GetComponent<Button>();




        m_CurVideoTime = m_BottomBar.FindChild("CurVideoTimeTxt").GetComponent<Text>();
        m_TotalVideoTime = m_BottomBar.FindChild("TotalVideoTimeTxt").GetComponent<Text>();
        m_ProgressSlider = m_BottomBar.FindChild("ProgressSlider");
        m_VideoSlider = m_ProgressSlider.GetComponent<VRVideoSlider>();
        m_PlayBtn = transform.FindChild("PlayBtn").GetComponent<Button>();

        m_VolumeSlider = m_BottomBar.FindChild("VolumeSlider").GetComponent<Slider>();
        m_VolumeTxt = m_BottomBar.FindChild("VolumePercent").GetComponent<Text>();

        m_VideoName = m_TopBar.FindChild("TitleTxt").GetComponent<Text>();
        m_VolumeBtn = m_BottomBar.FindChild("VolumeBtn").GetComponent<Button>();

        if (m_BottomBar == null
            || m_TopBar == null
            || m_CurVideoTime == null
            || m_TotalVideoTime == null
            || m_ProgressSlider == null
            || m_VideoSlider == null
            || m_PlayBtn == null

            )
        {
            Debug.LogError("Init BakePlayerUI fail !!");
        }

        // rect.height is read here, so the bars' RectTransforms must already have their final size
        // when InitUI runs.
        m_fTopBarHeight = m_TopBar.GetComponent<RectTransform>().rect.height;
        m_fBottomBarHeight = m_BottomBar.GetComponent<RectTransform>().rect.height;

        m_TopBarShowPos = new Vector2(0, -m_fTopBarHeight * 0.5f);
        m_TopBarHidePos = new Vector2(0, m_fTopBarHeight * 0.5f);
        m_BottomBarShowPos = new Vector2(0, m_fBottomBarHeight * 0.5f);
        m_BottomBarHidePos = new Vector2(0, -m_fBottomBarHeight * 0.5f);

        //返回
        m_BackBtn.onClick.RemoveAllListeners();
        m_BackBtn.onClick.AddListener(
            ()=>
                {
                    Application.Quit();
                }
            );

    }



    /// <summary>
    /// 添加方法
    /// </summary>
    private void AddMethodForUI()
    {
        //视频播放 暂停控制
        m_PlayBtn.onClick.RemoveAllListeners();
        // Runs on each SwitchUI(VIDEO); every hookup clears the old listeners first, so repeated
        // calls do not stack handlers. The play button is hidden again here even though SwitchUI
        // has just shown it, so it stays hidden until ChangePlayStates or ShowVideoEndPanel shows
        // it.
        m_PlayBtn.onClick.AddListener(
            () =>
            {
                OnClickPlayAndReplayBtn();
            }
            );
        m_PlayBtn.gameObject.SetActive(false);

        //视频进度条调进度
        m_VideoSlider.onValueChanged2.RemoveAllListeners();
        // Seeking through the slider also restarts the hide countdown; nothing happens if no
        // player has set videoProgressDragEvent.
        m_VideoSlider.onValueChanged2.AddListener(
            (value) =>
            {
                if (videoProgressDragEvent != null)
                {

                    ResetShowBarTime();
                    videoProgressDragEvent(value);

                }


            }
            );

        //声音调节事件添加
        m_VolumeSlider.maxValue = 100;
        // The volume slider runs 0 to 100 and reports whole percents rounded up: 42.3 becomes 43.
        m_VolumeSlider.minValue = 0;
        m_VolumeSlider.onValueChanged.RemoveAllListeners();
        m_VolumeSlider.onValueChanged.AddListener(
            (value) =>
            {
                if (volumeChangedEvent != null)
                {
                    volumeChangedEvent(Mathf.CeilToInt(value));
                }
            }
            );

        m_VolumeBtn.onClick.RemoveAllListeners();
        m_VolumeBtn.onClick.AddListener(ClickVolumeBtn);

        // The bars start hidden at once, without a slide.
        HideBar();
    }




    /// <summary>
    /// Snaps both bars to their hidden positions with no tween, unlike HideBarAction.
    /// </summary>
    private void HideBar()
    {
        m_TopBar.GetComponent<RectTransform>().anchoredPosition = m_TopBarHidePos;
        m_BottomBar.GetComponent<RectTransform>().anchoredPosition = m_BottomBarHidePos;
        IsBarShowed = false;
    }

    /// <summary>
    /// Slides both bars to their shown positions over 1 second; the flag is set at the start, so a
    /// tap during the slide already counts as bars shown.
    /// </summary>
    private void ShowBarAction()
    {

        if (topBarTween != null && topBarTween.IsPlaying())
        {
            topBarTween.Kill();
        }
        topBarTween = m_TopBar.GetComponent<RectTransform>().DOAnchorPos(m_TopBarShowPos, 1f);

        if (BottomBarTween != null && BottomBarTween.IsPlaying())
        {
            BottomBarTween.Kill();
        }
        BottomBarTween = m_BottomBar.GetComponent<RectTransform>().DOAnchorPos(m_BottomBarShowPos, 1f);

        IsBarShowed = true;
    }

    /// <summary>
    /// The same slide in reverse, started by the countdown in HideBarWhenTimeOver.
    /// </summary>
    private void HideBarAction()
    {

        if (topBarTween != null && topBarTween.IsPlaying())
        {
            topBarTween.Kill();
        }
        topBarTween = m_TopBar.GetComponent<RectTransform>().DOAnchorPos(m_TopBarHidePos, 1f);

        if (BottomBarTween != null && BottomBarTween.IsPlaying())
        {
            BottomBarTween.Kill();
        }
        BottomBarTween = m_BottomBar.GetComponent<RectTransform>().DOAnchorPos(m_BottomBarHidePos, 1f);

        IsBarShowed = false;
    }

    /// <summary>
    /// 5秒等待时间后 隐藏视频播放条
    /// </summary>
    private void HideBarWhenTimeOver()
    {
        // Counts only while the bars are shown, so the 5 seconds start when the bars appear; the
        // test is strictly greater than 5, and the count restarts after the bars hide.
        if (IsBarShowed == true)
        {
            m_fWaitTime += Time.deltaTime;
            if (m_fWaitTime > 5)
            {
                HideBarAction();
                m_fWaitTime = 0f;
            }
        }
        else
        {
            ResetShowBarTime();
        }
    }

    /// <summary>
    /// 重置隐藏视频播放条等待时间计时为0
    /// </summary>
    private void ResetShowBarTime()
    {
        m_fWaitTime = 0f;
    }


    /// <summary>
    /// 更改视频播放状态  播放按钮图标切换
    /// </summary>
    /// <param name="isPause">视频是否暂停</param>
    public override void ChangePlayStates(bool isPause)
    {

        // isPause true shows the button with the play icon, and resuming hides it; videoPaused
        // follows, so the next tap picks the resume or pause branch.
        if (isPause == true)
        {
            m_PlayBtn.gameObject.SetActive(true);
            m_PlayBtn.image.sprite = LoadSprite("Textures/裸眼/播放图标");
        }
        else
        {
            m_PlayBtn.gameObject.SetActive(false);
        }
        videoPaused = isPause;
    }


    /// <summary>
    /// 更行缓冲条进度
    /// </summary>
    public override void UpdateVideoBufferPrecent(float precent)
    {
        // Skipped while the user drags the progress slider, so player updates do not move it under
        // the finger.
        if (m_VideoSlider.GetDragState() == true)
        {
            return;
        }

        m_VideoSlider.UpdateBufferRect(precent);
    }

    /// <summary>
    /// 更行声音值  
    /// </summary>
    public override void UpdateVolumePrecent(float precent)
    {
        // precent is on the slider's 0 to 100 scale. Setting value through the property raises
        // onValueChanged when the value changes, which forwards the level to volumeChangedEvent;
        // the label rounds up, so 37.2 shows 38%.
        m_VolumeSlider.value = precent;
        int value = Mathf.CeilToInt(precent);
        m_VolumeTxt.text = value + "%";
    }

    /// <summary>
    /// 更新视频播放滑块和进度时间
    /// </summary>
    /// <param name="current">毫秒</param>
    /// <param name="total">毫秒</param>
    public override void UpdateVideoSliderPrecent(int current, int total)
    {

        if (m_CurVideoTime == null || m_TotalVideoTime == null || m_VideoSlider == null)
        {
            Debug.LogWarning("some obj is null");
            return;
        }
        // Held while dragging, as with the buffer bar.
        if (m_VideoSlider.GetDragState() == true)
        {
            return;
        }
        //当前播放进度
        m_CurVideoTime.text = FormatLeftTime(current);
        //视频总时间进度
        m_TotalVideoTime.text = FormatLeftTime(total);
        //进度条  计算
        m_VideoSlider.value2 = ((float)current / (float)total);

    }

    /// <summary>
    /// 播放结束  显示重新播放按钮与 播放条  
    /// </summary>
    public override void ShowVideoEndPanel()
    {
        // Shows the replay icon and sets e_Resume, so the next press restarts playback. videoEnd
        // stops taps from acting. The top bar slides in while the bottom bar slides out, and
        // IsBarShowed stays false, so the countdown does not hide the top bar.
        m_PlayBtn.gameObject.SetActive(true);
        m_PlayBtn.image.sprite = LoadSprite("Textures/裸眼/重新播放-二态");
        playBtnState = PlayBtnState.e_Resume;

        videoEnd = true;

        IsBarShowed = false;

        if (topBarTween != null && topBarTween.IsPlaying())
        {
            topBarTween.Kill();
        }
        topBarTween = m_TopBar.GetComponent<RectTransform>().DOAnchorPos(m_TopBarShowPos, 1f);

        if (BottomBarTween != null && BottomBarTween.IsPlaying())
        {
            BottomBarTween.Kill();
        }
        BottomBarTween = m_BottomBar.GetComponent<RectTransform>().DOAnchorPos(m_BottomBarHidePos, 1f);
    }

    /// <summary>
    /// 设置视频名称
    /// </summary>
    public override void SetMediaName(string mediaName)
    {
        m_VideoName.text = mediaName;
    }

    /// <summary>
    /// 开启与关闭 缓冲条状态
    /// </summary>
    public override void ChangeBufferSliderState(bool isOpen)
    {
        m_VideoSlider.ChangeBufferRectState(isOpen);
    }

    /// <summary>
    /// 静音按钮 转态改变  
    /// </summary>
    public override void UpdateSoundOn_OffState(bool turnOff)
    {
        // soundOff follows the icon, so the next press of the volume button toggles from the
        // player's actual state.
        if (turnOff == true)
        {
            m_VolumeBtn.image.sprite = LoadSprite("Textures/裸眼/静音-图标");
        }
        else
        {
            m_VolumeBtn.image.sprite = LoadSprite("Textures/裸眼/音量图标");
        }
        soundOff = turnOff;
    }




    #region Public Method


    /// <summary>
    /// Loads a texture from Resources and wraps the whole of it in a new Sprite with its pivot at
    /// the bottom-left corner; each call creates another Sprite.
    /// </summary>
    private Sprite LoadSprite(string path)
    {
        Texture2D col = (Texture2D)Resources.Load(path);
        return Sprite.Create(col, new Rect(0, 0, col.width, col.height), Vector2.zero);
    }

    private void OnClickPlayAndReplayBtn()
    {
        // Both states ask the player to play by sending false (not paused); e_Resume also returns
        // to e_Play and clears videoEnd, so taps work again.
        if (playBtnState == PlayBtnState.e_Play)
        {
            if (playStateChangeEvent != null)
            {
                playStateChangeEvent(false);
            }
        }
        else if (playBtnState == PlayBtnState.e_Resume)
        {
            if (playStateChangeEvent != null)
            {
                playStateChangeEvent(false);
            }
            playBtnState = PlayBtnState.e_Play;
            videoEnd = false;
        }
        videoPaused = false;

    }

    private void ClickVolumeBtn()
    {


        // Flips the local mute flag and reports the new value; the icon changes only when the
        // player answers through UpdateSoundOn_OffState.
        soundOff = !soundOff;
        soundSwitchEvent(soundOff);
    }


    private void ClickReturnBtn()
    {
        Debug.LogWarning(" ****return****** ");
    }
    /// <summary>
    /// Sends true (pause) to the player and marks the video paused; the play button appears only
    /// when the player calls ChangePlayStates(true).
    /// </summary>
    private void PauseVideo()
    {
        if (playStateChangeEvent != null)
        {
            playStateChangeEvent(true);
        }
        Debug.LogWarning(" pause video !!!");
        videoPaused = true;

    }


    public override void SwitchUI(MEDIA_TYPE type)
    {
        // m_TopBar stays null until InitUI has run, so the lookups are done here if SwitchUI comes
        // first.
        if( m_TopBar == null)
        {
            InitUI();
        }
        // Picture and roam hide the bottom bar and the play button, while UNSUPPORT and any other
        // type leave the UI as it is. Video shows them and rewires the listeners, which hides the
        // play button again.
        switch (type)
        {
            case MEDIA_TYPE.PICTURE:
                m_BottomBar.gameObject.SetActive(false);
                m_PlayBtn.gameObject.SetActive(false);
                break;
            case MEDIA_TYPE.ROAM:
                m_BottomBar.gameObject.SetActive(false);
                m_PlayBtn.gameObject.SetActive(false);
                break;
            case MEDIA_TYPE.UNSUPPORT:
                break;
            case MEDIA_TYPE.VIDEO:
                m_BottomBar.gameObject.SetActive(true);
                m_PlayBtn.gameObject.SetActive(true);
                AddMethodForUI();
                break;
            default:
                break;
        }
        // Stored last; OnOneTap reads it to ignore taps for anything but video.
        m_curMediaType = type;
    }
    #endregion
}
