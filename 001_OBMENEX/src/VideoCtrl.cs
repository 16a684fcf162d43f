/*
 * Plays a video through a Vlc.DotNet media player and drives the player UI. PlayMedia stores the
 * media info and calls Init, which creates the player from native libraries in a vlc-lib folder,
 * renders into memory at a fixed 2800×1400, starts playback, hooks player and UI events and starts
 * a half-second progress loop. On every second frame Update reads the rendered bytes, reverses the
 * rows, swaps two colour channels, uploads the result into one shared RGB24 texture and hands it
 * to the projectee. Volume and mute state persist in PlayerPrefs under volume and SoundOff, and
 * OnDestroy unhooks the events and releases the player.
 */
using Media;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using Vlc.DotNet.Core;

public class VideoCtrl : BaseCtrl, IPlayer
{
    VlcMediaPlayer mVlcMediaPlayer;
    BasePlayerUI m_UICtrl;
    public GameObject uiPart;
    MediaInfo m_info;

    /// <summary>
    /// Static, so every instance shares it; it is sized to the same 2800×1400 frames the player is
    /// told to render.
    /// </summary>
    static Texture2D mCurrentTexture;
    static int defaultWidth = 2800;
    static int defaultHeight = 1400;

    /// <summary>
    /// Volume to restore on unmute; loaded from prefs, or saved by OnSoundSwitch just before
    /// muting.
    /// </summary>
    int m_PreVolume;
    /// <summary>
    /// Playback position fraction saved on pause and reapplied on resume.
    /// </summary>
    float mPosition;

    public VideoCtrl()
    {
        
    }

    void Awake()
    {
        m_UICtrl = uiPart.GetComponent<BasePlayerUI>();
    }

    void Start()
    {
        // RGB24 is 3 bytes per pixel, which is the stride ByteFlipY and SwapChannel assume. The
        // previous video's texture is released first.
        if (mCurrentTexture != null)
            Destroy(mCurrentTexture);
        mCurrentTexture = new Texture2D(defaultWidth, defaultHeight, TextureFormat.RGB24, false);
    }

    public void PlayMedia(MediaInfo info)
    {
        m_info = info;
        
        base.PlayMedia(info);
        Init();
    }

    void Init()
    {
        m_UICtrl.SwitchUI(MEDIA_TYPE.VIDEO);

        mVlcMediaPlayer = new VlcMediaPlayer(GetVlcControlNeedLibDirectory());

        // Set before Init to the same size as the texture, which Update relies on when copying
        // frames.
        mVlcMediaPlayer.Width = defaultWidth;
        mVlcMediaPlayer.Height = defaultHeight;

        mVlcMediaPlayer.Init();
        mVlcMediaPlayer.SetMedia(new Uri(m_info.path), new string[0]);
        
        mVlcMediaPlayer.Play();
        RegisterEvents();

        updateCoroutine = StartCoroutine(UpdatePlayProgress());
        m_UICtrl.SetMediaName(m_info.name);

        StartCoroutine(InitVolume());
    }


	/// <summary>
	/// Waits 0.2 s after Play before touching the volume, then applies the stored level, defaulting
	/// to 80, and the stored mute flag.
	/// </summary>
	IEnumerator InitVolume(){
		yield return new WaitForSeconds(0.2f);

        bool soundOff = false;
        if (PlayerPrefs.HasKey("SoundOff") && PlayerPrefs.GetInt("SoundOff")==1)
        {
            soundOff = true;
        }

        Logger.LogWarning("sound off " + PlayerPrefs.GetInt("SoundOff"));

		if (PlayerPrefs.HasKey("volume"))
			m_PreVolume = PlayerPrefs.GetInt("volume");
		else
			m_PreVolume = 80;

        if (soundOff)
        {
            m_UICtrl.UpdateVolumePrecent(m_PreVolume);
            // Muting keeps the player's volume for unmuting, so the stored one is set first.
            mVlcMediaPlayer.Audio.Volume = m_PreVolume;
            OnSoundSwitch(true);
        }
        else
        {
            OnVolumeChanged(m_PreVolume);
            OnSoundSwitch(false);
        }
		

	}

	void OnDestroy()
    {
        // Nothing was started before PlayMedia.
        if (mVlcMediaPlayer == null)
            return;

        // Writes the saved level back onto the player before it is stopped and disposed.
        if (PlayerPrefs.HasKey("volume")) {
			mVlcMediaPlayer.Audio.Volume =PlayerPrefs.GetInt ("volume");
		}

        UnRegisterEvents();
		mVlcMediaPlayer.Stop();
        if (mVlcMediaPlayer.MemoryRenderer != null)
        {
            mVlcMediaPlayer.MemoryRenderer.Dispose();
        }
        mVlcMediaPlayer.Dispose();

        if (updateCoroutine != null)
        {
            StopCoroutine(updateCoroutine);
        }
    }



    
    void Update()
    {
        // Frames are copied only on every second frame, only while playing and only once a
        // projectee exists.
        if (mVlcMediaPlayer != null && mVlcMediaPlayer.IsPlaying() && Time.frameCount % 2 == 0 && mProjectee!=null)
        {
            byte[] bytes = mVlcMediaPlayer.MemoryRenderer.CurrentBytes;
            if (bytes != null)
            {
                byte[] raw = ByteFlipY(bytes);
                bytes = null;

                mCurrentTexture.LoadRawTextureData(raw);
                mCurrentTexture.Apply();
                mProjectee.UpdateTex(mCurrentTexture);
            }
        }

        // Forces a full garbage collection every 20 frames, after the per-frame buffers allocated
        // above have become collectable.
        if(Time.frameCount % 20 == 0)
        {
            System.GC.Collect();
        }
    }

    /// <summary>
    /// Copies rows in reverse order so the first row lands last, then swaps bytes 0 and 2 of each
    /// pixel. With width 2800 a row is 8400 bytes; in an 11,760,000-byte frame row 0 goes to offset
    /// 11,751,600 and row 1 to 11,743,200.
    /// </summary>
    byte[] ByteFlipY(byte[] array)
    {
        int size = array.Length;
        byte[] flipByteArry = new byte[array.Length];
        for (int i = 0; i < defaultHeight; i++)
        {
            int fromeIndex = i * defaultWidth * 3;
            int toeIndex = size - (i + 1) * defaultWidth * 3;

            Array.Copy(array, fromeIndex, flipByteArry, toeIndex, defaultWidth * 3);
        }
        SwapChannel(flipByteArry, 0, 2);
        return flipByteArry;
    }

    /// <summary>
    /// Swaps two channels in place in every 3-byte pixel; called with 0 and 2 it turns B,G,R into
    /// R,G,B. The array length is taken to be a multiple of 3.
    /// </summary>
    void SwapChannel(byte[] arr, int c1, int c2)
    {
        int len = arr.Length;
        for (int i = 0; i < len; i += 3)
        {
            byte tmp = arr[i + c1];
            arr[i + c1] = arr[i + c2];
            arr[i + c2] = tmp;
        }
    }



    /// <summary>
    /// Resolves to a vlc-lib folder two levels above Application.dataPath.
    /// </summary>
    DirectoryInfo GetVlcControlNeedLibDirectory()
    {
        DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(Application.dataPath, "../../vlc-lib"));
        Logger.LogFormat("p1:{0}", directoryInfo.FullName);
        return directoryInfo;
    }
    Coroutine updateCoroutine;
    /// <summary>
    /// Every 0.5 s it refreshes the buffer bar for online media and moves the progress slider while
    /// playing. Once playback has ended it shows the end panel and leaves the loop, which is why
    /// replay and seek-after-end start it again.
    /// </summary>
    private IEnumerator UpdatePlayProgress()
    {
        m_UICtrl.ChangeBufferSliderState(m_info.online);

        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (m_info.online)
            {
                m_UICtrl.UpdateVideoBufferPrecent(m_BufferingPercent);
            }

            if (mVlcMediaPlayer.IsPlaying())
            {
                m_UICtrl.UpdateVideoSliderPrecent(m_iPassedTime, (int)mVlcMediaPlayer.Length);
            }
            else if (playerIsEnd)
            {
                m_UICtrl.ShowVideoEndPanel();
                yield break;
            }
        }
    }

    private void RegisterEvents()
    {
        mVlcMediaPlayer.Playing += OnPlaying;
        mVlcMediaPlayer.PositionChanged += OnPositionChanged;
        mVlcMediaPlayer.EndReached += OnEndReached;
        mVlcMediaPlayer.TimeChanged += OnTimeChanged;
        mVlcMediaPlayer.Buffering += OnBuffering;

        m_UICtrl.playStateChangeEvent += OnPlayStateChange;
        m_UICtrl.videoProgressDragEvent += OnVideoProgressDraged;
        m_UICtrl.volumeChangedEvent += OnVolumeChanged;
        m_UICtrl.soundSwitchEvent += OnSoundSwitch;
        
    }

    private void UnRegisterEvents()
    {
        mVlcMediaPlayer.Playing -= OnPlaying;
        mVlcMediaPlayer.PositionChanged -= OnPositionChanged;
        mVlcMediaPlayer.EndReached -= OnEndReached;
        mVlcMediaPlayer.TimeChanged -= OnTimeChanged;
        mVlcMediaPlayer.Buffering -= OnBuffering;

        m_UICtrl.playStateChangeEvent -= OnPlayStateChange;
        m_UICtrl.videoProgressDragEvent -= OnVideoProgressDraged;
        m_UICtrl.volumeChangedEvent -= OnVolumeChanged;
        m_UICtrl.soundSwitchEvent -= OnSoundSwitch;
    }


    /// <summary>
    /// Pause saves the position fraction. Resume restarts from the beginning and restarts the
    /// progress loop if the end was reached; otherwise it reapplies the saved fraction and plays.
    /// </summary>
    private void OnPlayStateChange(bool isPause)
    {
        if (isPause)
        {
            mPosition = mVlcMediaPlayer.Position;
            mVlcMediaPlayer.Pause();
        }
        else
        {
            if (playerIsEnd)
            {
                mVlcMediaPlayer.Stop();
                mVlcMediaPlayer.Play();

                updateCoroutine = StartCoroutine(UpdatePlayProgress());

                m_UICtrl.UpdateVideoSliderPrecent((int)mVlcMediaPlayer.Time, (int)mVlcMediaPlayer.Length);
                playerIsEnd = false;

            }
            else
            {
                mVlcMediaPlayer.Position = mPosition;
                mVlcMediaPlayer.Play();
            }
        }

        m_UICtrl.ChangePlayStates(isPause);
    }

    private void OnVideoProgressDraged(float percent)
    {
        // Example: a 60,000 ms video dragged to 0.25 seeks to 15,000 ms, and at exactly 1 it seeks
        // to 59,500 ms.
        float time = percent * mVlcMediaPlayer.Length;//根据进度条的百分比计算当前应播放内容的时间

        if (percent == 1)
        {
            time = mVlcMediaPlayer.Length - 500;//当进度条拖到最后时，时间会多出500毫秒，所以先减去
        }

        if (!mVlcMediaPlayer.IsPlaying())//如果播放内容是停止状态
        {
            m_UICtrl.ChangePlayStates(false);
            mPosition = percent;
            if (playerIsEnd)
            {
                // At the end Play alone does nothing: Stop then Play restarts it, and the progress
                // loop, which ended there, starts again.
                mVlcMediaPlayer.Stop();
                mVlcMediaPlayer.Play();
                updateCoroutine = StartCoroutine(UpdatePlayProgress());
                playerIsEnd = false;
            }

            mVlcMediaPlayer.Time = (long)time;
            m_UICtrl.UpdateVideoSliderPrecent((int)time, (int)mVlcMediaPlayer.Length);
            mVlcMediaPlayer.Play();
        }
        else
        {
            mVlcMediaPlayer.Time = (long)time;
            m_UICtrl.UpdateVideoSliderPrecent((int)time, (int)mVlcMediaPlayer.Length);
        }

        // Also set here, so the next progress tick shows the new time before TimeChanged fires.
        m_iPassedTime = (int)time;

    }

    private void OnVolumeChanged(int value)
    {
        // Unmutes first, which restores m_PreVolume, then overrides it with the new level, so
        // moving the volume always clears mute.
        OnSoundSwitch(false);

        mVlcMediaPlayer.Audio.Volume = value;
        PlayerPrefs.SetInt("volume", value);
		PlayerPrefs.Save ();

		m_UICtrl.UpdateVolumePrecent(value);
    }

	/// <summary>
	/// Same as OnVolumeChanged, but leaves the mute state alone.
	/// </summary>
	void SetVolume(int value){
		mVlcMediaPlayer.Audio.Volume = value;
		PlayerPrefs.SetInt("volume", value);
		PlayerPrefs.Save ();

		m_UICtrl.UpdateVolumePrecent(value);
	}

    private void OnSoundSwitch(bool turnOff)
    {   
        if (turnOff)
        {
            m_PreVolume = mVlcMediaPlayer.Audio.Volume;

            mVlcMediaPlayer.Audio.Volume=0;
            
            PlayerPrefs.SetInt("SoundOff", 1);
        }
        else
        {
            //还原之前的音量
            mVlcMediaPlayer.Audio.Volume = m_PreVolume;
            PlayerPrefs.SetInt("SoundOff", 0);
        }

        PlayerPrefs.Save();
        m_UICtrl.UpdateSoundOn_OffState(turnOff);
    }


	#region 各种回调方法
	void OnPlaying(object sender, VlcMediaPlayerPlayingEventArgs args)
	{
        //aspect 画面宽高比
        Logger.Log ("==========" + "{0}" + "==========" + mVlcMediaPlayer.AspectRatio);
	}

    int m_iPassedTime;
    void OnPositionChanged(object sender, VlcMediaPlayerPositionChangedEventArgs args)
    {
    }

    bool playerIsEnd=false;
    /// <summary>
    /// Only sets a flag; the progress loop and the play and seek handlers react to it.
    /// </summary>
    void OnEndReached(object sender, VlcMediaPlayerEndReachedEventArgs args)
    {
        Debug.Log("OnEndReached");
        playerIsEnd = true;
    }

    
    void OnTimeChanged(object sender, VlcMediaPlayerTimeChangedEventArgs args)
    {                
        m_iPassedTime = (int)mVlcMediaPlayer.Time;
    }

    float m_BufferingPercent;                 
    void OnBuffering(object sender, VlcMediaPlayerBufferingEventArgs e)
    {                
        // NewCache is divided by 100, so 45 becomes 0.45 for the buffer bar.
        m_BufferingPercent = e.NewCache / 100.0f;
    }

    /// <summary>
    /// Builds a compact string that omits zero days, hours and minutes but always gives seconds: 1
    /// h 0 min 5 s gives "1h5s", and zero gives "0s".
    /// </summary>
    string TimeSpanToStr(TimeSpan span)
    {
        string toStr = string.Empty;
        if (span.Days > 0)
            toStr += span.Days + "d";
        if (span.Hours > 0)
            toStr += span.Hours + "h";
        if (span.Minutes > 0)
            toStr += span.Minutes + "m";
        toStr += span.Seconds + "s";
        return toStr;
    }
	#endregion

	/// <summary>
	/// Sets both the fraction and the millisecond time, waits one frame, then resumes playback.
	/// </summary>
	IEnumerator LazySeekTo(float seekPostion,float time){
		mPosition = seekPostion;

		mVlcMediaPlayer.Position =  seekPostion;
		mVlcMediaPlayer.Time = (long)time;
		yield return 0;

		mVlcMediaPlayer.Play ();

	}
}
