/*
 * Drives the media scene frame by frame through UnityEngine.Host and checks its playback,
 * on-screen controls, input handling, quitting and socket shutdown. Open loads a clip and waits
 * until it plays, and Vlc reads VideoCtrl's private VLC player through reflection so tests can
 * check its playing state, time, position and volume. Ui, Text and PlayBtn look up controls under
 * the PlayerUI object. Tap and SwipeLeft feed mouse input and advance frames themselves, so a
 * test's timing comes from the frame lengths passed to RunFrame and from the thread sleeps.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Media;
using OBMENEX;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vlc.DotNet.Core;
using Xunit;

namespace Tests
{
    /// <summary>A short clip played through VideoCtrl and the VLC replacement in the example's MediaScene.</summary>
    public class VideoTests
    {
        static VideoCtrl Open()
        {
            Scene.Open(Scene.Request("clip", 2, 1, Scene.Data("clip.mp4")));
            VideoCtrl video = GameObject.Find("video_player").GetComponent<VideoCtrl>();
            // Besides waiting for VLC to play, this also requires more than 20 frames to have run
            // before the test goes on.
            Assert.True(Run.Frames(() => Vlc(video).IsPlaying() && Time.frameCount > 20));
            return video;
        }

        static VlcMediaPlayer Vlc(VideoCtrl video)
        {
            // Reads the private mVlcMediaPlayer field, so renaming that field in VideoCtrl breaks
            // every test here.
            return (VlcMediaPlayer)typeof(VideoCtrl).GetField("mVlcMediaPlayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(video);
        }

        static Transform Ui(string path) { return GameObject.Find("PlayerUI").transform.Find(path); }
        static string Text(string path) { return Ui(path).GetComponent<Text>().text; }
        static Button PlayBtn { get { return Ui("PlayBtn").GetComponent<Button>(); } }

        /// <summary>
        /// Runs a 0.4 s frame before pressing, so two Tap calls in a row are about 0.44 s apart;
        /// the press and release each get their own 0.02 s frame.
        /// </summary>
        static void Tap()
        {
            UnityEngine.Host.RunFrame(0.4f);
            Input.SetMouseButton(0, true);
            UnityEngine.Host.RunFrame(0.02f);
            Input.SetMouseButton(0, false);
            UnityEngine.Host.RunFrame(0.02f);
        }

        [Fact]
        public void PlaysToTheProjectionWithProgressThenReplaysAfterTheEnd()
        {
            VideoCtrl video = Open();
            // The projected texture is 2800 by 1400, so (1400, 700) sampled below is its centre.
            Assert.True(Run.Frames(() => Scene.ShownTexture(CLProjecteeBase.m_left).width == 2800));
            Texture2D tex = Scene.ShownTexture(CLProjecteeBase.m_left);
            Assert.Equal(1400, tex.height);
            // Every uploaded frame is whole and red (the clip's colour), never red and blue swapped.
            Assert.True(Run.Frames(() => tex.GetPixel(1400, 700).r + tex.GetPixel(1400, 700).b > 0.6f));
            for (int i = 0; i < 20; i++)
            {
                // Each pass waits for an even frame and sleeps 20 ms, so the 20 samples come from
                // different uploaded frames.
                Assert.True(Run.Frames(() => Time.frameCount % 2 == 0));
                Color c = tex.GetPixel(1400, 700);
                Assert.InRange(c.r, 0.6f, 1f);
                Assert.InRange(c.g, 0f, 0.15f);
                Assert.InRange(c.b, 0f, 0.15f);
                System.Threading.Thread.Sleep(20);
            }
            // The clip lasts four seconds, which gives "00:04"; the seeks below are fractions of
            // that length.
            Assert.True(Run.Frames(() => Text("BottomBar/TotalVideoTimeTxt") == "00:04"));
            Assert.StartsWith("00:0", Text("BottomBar/CurVideoTimeTxt"));
            Assert.False(Ui("BottomBar/ProgressSlider/BufferArea/Buffer").gameObject.activeSelf);

            // At the end the replay button shows; replay plays from the start again.
            Assert.True(Run.Frames(() => PlayBtn.gameObject.activeSelf && PlayBtn.image.sprite != null && PlayBtn.image.sprite.name == "重新播放-二态", 15));
            Assert.False(Vlc(video).IsPlaying());

            // A seek at the end plays on from there, and the end shows again.
            VRVideoSlider slider = Ui("BottomBar/ProgressSlider").GetComponent<VRVideoSlider>();
            // 0.5 of four seconds is 2 s, so the time check allows from 1900 ms to leave room for
            // where VLC lands.
            slider.value2 = 0.5f;
            slider.OnPointerClick(null);
            Assert.True(Run.Frames(() => Vlc(video).IsPlaying() && Vlc(video).Time >= 1900, 1.2));
            Assert.False(PlayBtn.gameObject.activeSelf);
            Assert.True(Run.Frames(() => PlayBtn.gameObject.activeSelf, 15));
            Assert.False(Vlc(video).IsPlaying());
            PlayBtn.onClick.Invoke();
            Assert.True(Run.Frames(() => Vlc(video).IsPlaying()));
            Assert.False(PlayBtn.gameObject.activeSelf);
            // After replay the slider is back in the first half, which shows playback restarted
            // rather than continuing from the 2 s seek.
            Assert.True(Run.Frames(() => Ui("BottomBar/ProgressSlider").GetComponent<VRVideoSlider>().value < 0.5f));
        }

        [Fact]
        public void TapsShowThePausedAndResumeAndTheBarsHideAfterFiveSeconds()
        {
            VideoCtrl video = Open();
            RectTransform top = (RectTransform)Ui("TopBar");
            Assert.Equal(new Vector2(0, 50), top.anchoredPosition);
            Tap();
            // The first tap moves the top bar from y 50 to y -50; the second tap, 0.44 s later,
            // pauses.
            Assert.True(Run.Frames(() => top.anchoredPosition == new Vector2(0, -50)));
            Tap();
            Assert.True(Run.Frames(() => !Vlc(video).IsPlaying()));
            Assert.True(PlayBtn.gameObject.activeSelf);
            Assert.Equal("播放图标", PlayBtn.image.sprite.name);
            float paused = Vlc(video).Position;
            System.Threading.Thread.Sleep(500);
            Tap();
            Assert.True(Run.Frames(() => Vlc(video).IsPlaying()));
            Assert.False(PlayBtn.gameObject.activeSelf);
            // The position may be slightly below the paused value (by up to 0.05), but playback
            // must not have jumped back further.
            Assert.InRange(Vlc(video).Position, paused - 0.05f, 1f);

            // Without input the bars hide after 5 s.
            for (int i = 0; i < 12; i++) UnityEngine.Host.RunFrame(0.5f);
            Assert.Equal(new Vector2(0, 50), top.anchoredPosition);
        }

        [Fact]
        public void SeekingMovesTheTimeAndResumesAPausedVideo()
        {
            VideoCtrl video = Open();
            VRVideoSlider slider = Ui("BottomBar/ProgressSlider").GetComponent<VRVideoSlider>();
            slider.value2 = 0.5f;
            slider.OnPointerClick(null);
            // 0.5 of the four-second clip shows as "00:02" straight after the click, before VLC
            // reports the new time.
            Assert.Equal("00:02", Text("BottomBar/CurVideoTimeTxt"));
            Assert.True(Run.Frames(() => Vlc(video).Time >= 1900));

            Tap();
            Tap();
            Assert.True(Run.Frames(() => !Vlc(video).IsPlaying()));
            slider.OnBeginDrag(null);
            // 0.25 of four seconds is 1 s, so the time afterwards must lie between 900 and 1900
            // ms.
            slider.value2 = 0.25f;
            slider.OnEndDrag(null);
            Assert.True(Run.Frames(() => Vlc(video).IsPlaying()));
            Assert.False(PlayBtn.gameObject.activeSelf);
            Assert.InRange(Vlc(video).Time, 900, 1900);
        }

        [Fact]
        public void VolumeAndMuteAreKeptInPlayerPrefs()
        {
            // Clearing the stored prefs makes the player start at its default volume of 80%.
            PlayerPrefs.DeleteAll();
            VideoCtrl video = Open();
            Assert.True(Run.Frames(() => Text("BottomBar/VolumePercent") == "80%"));
            Assert.Equal(80, Vlc(video).Audio.Volume);

            // 12.1 gives a volume of 13, so the slider value is rounded upward before it reaches
            // VLC and PlayerPrefs.
            Ui("BottomBar/VolumeSlider").GetComponent<Slider>().value = 12.1f;
            Assert.Equal(13, Vlc(video).Audio.Volume);
            Assert.Equal(13, PlayerPrefs.GetInt("volume"));
            Assert.Equal("13%", Text("BottomBar/VolumePercent"));

            Button mute = Ui("BottomBar/VolumeBtn").GetComponent<Button>();
            mute.onClick.Invoke();
            Assert.Equal(0, Vlc(video).Audio.Volume);
            Assert.Equal(1, PlayerPrefs.GetInt("SoundOff"));
            Assert.Equal("静音-图标", mute.image.sprite.name);
            mute.onClick.Invoke();
            // Unmuting restores the volume that was set before the mute, not the default.
            Assert.Equal(13, Vlc(video).Audio.Volume);
            Assert.Equal(0, PlayerPrefs.GetInt("SoundOff"));

            // The next video starts at the stored volume.
            video = Open();
            Assert.True(Run.Frames(() => Text("BottomBar/VolumePercent") == "13%"));
            Assert.Equal(13, Vlc(video).Audio.Volume);
        }

        [Fact]
        public void BackQuitsAndClosingStopsVlc()
        {
            VideoCtrl video = Open();
            VlcMediaPlayer vlc = Vlc(video);
            Ui("TopBar/BackBtn").GetComponent<Button>().onClick.Invoke();
            Assert.True(UnityEngine.Host.quitRequested);
            UnityEngine.Host.quitRequested = false;

            SceneManager.LoadScene("Boot");
            Assert.Null(GameObject.Find("video_player"));
            // After the scene change, the VLC player's private player field is null, which shows
            // the player was released when the scene closed.
            Assert.Null(typeof(VlcMediaPlayer).GetField("player", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(vlc));
        }

        [Fact]
        public void BackEndsWithTheSocketsClosedAndTheirPendingCallsEnd()
        {
            // No client; a client; a client with the Player's Logger, which closes the log on quit.
            foreach (int run in new[] { 0, 1, 2 })
            {
                // Runs 1 and 2 connect a client to port 12001 before going back; run 0 leaves the
                // loader with no client.
                bool connected = run > 0;
                BootLoader loader = null;
                if (run < 2)
                    UnityEngine.Host.BuildScene(() => loader = new GameObject("BootLoader").AddComponent<BootLoader>());
                else
                {
                    Scene.Register();
                    UnityEngine.Host.BuildScene(Player.Scenes.BuildStart);
                    loader = GameObject.Find("BootLoader").GetComponent<BootLoader>();
                }
                Open();
                TcpClient client = connected ? new TcpClient("127.0.0.1", 12001) : null;
                // Gives the loader time to accept the connection before the back button is
                // pressed.
                System.Threading.Thread.Sleep(300);
                Ui("TopBar/BackBtn").GetComponent<Button>().onClick.Invoke();
                UnityEngine.Host.RunFrame(0.02f);
                Assert.True(UnityEngine.Host.quit);
                // Both flags are cleared so the next run and later tests start without a pending
                // quit.
                UnityEngine.Host.quit = UnityEngine.Host.quitRequested = false;
                // Binding port 12001 here expects the loader to have given the port up when it
                // quit.
                var listener = new TcpListener(IPAddress.Loopback, 12001);
                listener.Start();

                // The pending accept or receive completes on its closed socket. The test host keeps
                // going past an exception on that thread (the Player dies of it), so the completion
                // is called here as the socket calls it, and must just end.
                MethodInfo onReceive = typeof(BootLoader).GetMethod("OnReceive", BindingFlags.NonPublic | BindingFlags.Instance);
                if (run == 2)
                {
                    // Mono mostly ends it with a SocketException ("interrupted") before the close has
                    // marked the socket, after the Logger closed the log. A receive ends so when its
                    // socket closes here; its state, an open socket, stands for the one not yet marked.
                    TcpClient peer = new TcpClient("127.0.0.1", 12001);
                    // The test's own listener accepts the peer, so the receive below belongs to a
                    // socket the test controls.
                    Socket accepted = listener.AcceptSocket();
                    // The accepted socket is passed as the async state; OnReceive gets it as the
                    // socket whose receive ended.
                    System.IAsyncResult ar = peer.Client.BeginReceive(new byte[1], 0, 1, SocketFlags.None, null, accepted);
                    peer.Close();
                    // Closing the peer ends the pending receive, and the handle is signalled once
                    // it has ended.
                    ar.AsyncWaitHandle.WaitOne();
                    try { onReceive.Invoke(loader, new object[] { ar }); }
                    // The log opens anew for the tests that follow.
                    finally { typeof(Logger).GetField("writer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null); }
                    accepted.Close();
                }
                else if (connected)
                {
                    object socket = typeof(BootLoader).GetField("client", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loader);
                    // A Task serves as the IAsyncResult; its AsyncState is the loader's own client
                    // field, as the receive on that client would report it.
                    onReceive.Invoke(loader, new object[] { new Task(delegate { }, socket) });
                }
                else
                {
                    // With no client, the pending accept's completion is called directly with a
                    // null result.
                    loader.OnAccept(null);
                }
                listener.Stop();
                if (client != null) client.Close();
            }
        }

        /// <summary>Drags the mouse 100 px to the left.</summary>
        static void SwipeLeft()
        {
            Input.mousePosition = new Vector3(500, 500, 0);
            Input.SetMouseButton(0, true);
            for (int i = 1; i <= 5; i++)
            {
                // Five steps of 20 px move the pointer from x 500 to x 400, one frame each.
                Input.mousePosition = new Vector3(500 - 20 * i, 500, 0);
                UnityEngine.Host.RunFrame(0.02f);
            }
            Input.SetMouseButton(0, false);
            UnityEngine.Host.RunFrame(0.02f);
        }

        [Fact]
        public void SwipeTurnsTheViewAndDoubleTapTogglesFullScreen()
        {
            Scene.Open(Scene.Request("none", 3, 1, Scene.Data("sky.jpg")));
            UnityEngine.Host.RunFrame(0.02f);
            Transform camera = Camera.main.transform;
            SwipeLeft();
            // A 100 px swipe turns the yaw by 15 to 17 degrees.
            Assert.InRange(camera.eulerAngles.y, 15f, 17f);

            bool full = Screen.fullScreen;
            // The half-second frame separates the double tap from the swipe's release.
            UnityEngine.Host.RunFrame(0.5f);
            for (int i = 0; i < 2; i++)
            {
                Input.SetMouseButton(0, true);
                UnityEngine.Host.RunFrame(0.02f);
                Input.SetMouseButton(0, false);
                UnityEngine.Host.RunFrame(0.02f);
            }
            // Two presses 0.04 s apart count as a double tap and flip the full-screen state.
            Assert.Equal(!full, Screen.fullScreen);
        }

        [Fact]
        public void AttachedGyroTurnsTheCameraAndAfterDetachingSwipesDo()
        {
            Scene.Open(Scene.Request("none", 3, 1, Scene.Data("sky.jpg")));
            UnityEngine.Host.RunFrame(0.02f);
            Transform camera = Camera.main.transform;
            CameraRotateCtrl control = camera.GetComponent<CameraRotateCtrl>();
            // This attitude is current when the gyro is attached, so it acts as the upright
            // reference for the turn that follows.
            Quaternion upright = Quaternion.Euler(90, 0, 0);
            Input.gyro.attitude = upright;
            control.AttachGyro();

            // The camera eases to the new attitude, mirrored into Unity's frame: a yaw of -30 becomes 30.
            Input.gyro.attitude = upright * Quaternion.Euler(0, -30, 0);
            // Sixty 0.02 s frames give the camera 1.2 s to ease to the new attitude.
            for (int i = 0; i < 60; i++) UnityEngine.Host.RunFrame(0.02f);
            Assert.InRange(camera.eulerAngles.y, 29.9f, 30.1f);
            Assert.True(Vector3.Distance(camera.forward, Quaternion.Euler(0, 30, 0) * Vector3.forward) < 0.002f, camera.eulerAngles.ToString());

            control.DetachGyro();
            Input.gyro.attitude = upright;
            SwipeLeft();
            // The swipe adds about 16 degrees to the 30 degrees from the gyro, giving 45 to 47.
            Assert.InRange(camera.eulerAngles.y, 45f, 47f);
            // Resetting the attitude keeps this gyro state out of later tests.
            Input.gyro.attitude = Quaternion.identity;
        }
    }
}
