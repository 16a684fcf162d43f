// Replacement for the Vlc.DotNet.Core binding, which is not served: the VlcMediaPlayer members that
// VideoCtrl calls, handing on to LibVLCSharp over the system's libvlc. Frames are decoded to memory
// (libvlc's RV24: R,G,B bytes, rows from the top) into MemoryRenderer.CurrentBytes as B,G,R. libvlc's events are
// raised again on a worker thread, since calling libvlc from inside its own callback deadlocks.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using LibVLCSharp.Shared;

namespace Vlc.DotNet.Core
{
    public class VlcMediaPlayerPlayingEventArgs : EventArgs { }
    public class VlcMediaPlayerEndReachedEventArgs : EventArgs { }
    public class VlcMediaPlayerPositionChangedEventArgs : EventArgs
    {
        public VlcMediaPlayerPositionChangedEventArgs(float newPosition) { NewPosition = newPosition; }
        public float NewPosition { get; private set; }
    }
    public class VlcMediaPlayerTimeChangedEventArgs : EventArgs
    {
        public VlcMediaPlayerTimeChangedEventArgs(long newTime) { NewTime = newTime; }
        public long NewTime { get; private set; }
    }
    public class VlcMediaPlayerBufferingEventArgs : EventArgs
    {
        public VlcMediaPlayerBufferingEventArgs(float newCache) { NewCache = newCache; }
        /// <summary>0..100</summary>
        public float NewCache { get; private set; }
    }

    /// <summary>The last decoded frame: Width x Height pixels, 3 bytes each.</summary>
    public class MemoryRenderer : IDisposable
    {
        internal byte[] frame;
        public byte[] CurrentBytes { get { return frame; } }
        public void Dispose() { frame = null; }
    }

    public class AudioManagement
    {
        readonly MediaPlayer player;
        internal AudioManagement(MediaPlayer player) { this.player = player; }
        public int Volume { get { return player.Volume; } set { player.Volume = value; } }
    }

    public class VlcMediaPlayer : IDisposable
    {
        readonly string libDirectory;
        LibVLC libVLC;
        MediaPlayer player;
        Media media;
        IntPtr buffer;
        int bufferSize;
        readonly BlockingCollection<Action> events = new BlockingCollection<Action>();

        public event EventHandler<VlcMediaPlayerPlayingEventArgs> Playing;
        public event EventHandler<VlcMediaPlayerPositionChangedEventArgs> PositionChanged;
        public event EventHandler<VlcMediaPlayerEndReachedEventArgs> EndReached;
        public event EventHandler<VlcMediaPlayerTimeChangedEventArgs> TimeChanged;
        public event EventHandler<VlcMediaPlayerBufferingEventArgs> Buffering;

        /// <summary>libvlc from the folder when it holds it, else the system's.</summary>
        public VlcMediaPlayer(DirectoryInfo vlcLibDirectory)
        {
            bool local = vlcLibDirectory != null && vlcLibDirectory.Exists && vlcLibDirectory.GetFiles("libvlc*").Length > 0;
            libDirectory = local ? vlcLibDirectory.FullName : null;
        }

        public int Width { get; set; }
        public int Height { get; set; }
        public MemoryRenderer MemoryRenderer { get; private set; }
        public AudioManagement Audio { get; private set; }

        public void Init()
        {
            if (libDirectory != null) LibVLCSharp.Shared.Core.Initialize(libDirectory); else LibVLCSharp.Shared.Core.Initialize();
            libVLC = new LibVLC("--aout=alsa", "--alsa-audio-device=null", "--quiet");
            player = new MediaPlayer(libVLC);
            Audio = new AudioManagement(player);
            MemoryRenderer = new MemoryRenderer { };
            bufferSize = Width * Height * 3;
            buffer = Marshal.AllocHGlobal(bufferSize);
            player.SetVideoFormat("RV24", (uint)Width, (uint)Height, (uint)(Width * 3));
            player.SetVideoCallbacks(Lock, null, Display);
            player.Playing += (s, e) => Raise(() => Playing?.Invoke(this, new VlcMediaPlayerPlayingEventArgs()));
            player.EndReached += (s, e) => Raise(() => EndReached?.Invoke(this, new VlcMediaPlayerEndReachedEventArgs()));
            player.PositionChanged += (s, e) => Raise(() => PositionChanged?.Invoke(this, new VlcMediaPlayerPositionChangedEventArgs(e.Position)));
            player.TimeChanged += (s, e) => Raise(() => TimeChanged?.Invoke(this, new VlcMediaPlayerTimeChangedEventArgs(e.Time)));
            player.Buffering += (s, e) => Raise(() => Buffering?.Invoke(this, new VlcMediaPlayerBufferingEventArgs(e.Cache)));
            var worker = new Thread(() => { foreach (var a in events.GetConsumingEnumerable()) a(); }) { IsBackground = true };
            worker.Start();
        }

        void Raise(Action a)
        {
            if (!events.IsAddingCompleted) events.Add(a);
        }

        IntPtr Lock(IntPtr opaque, IntPtr planes)
        {
            Marshal.WriteIntPtr(planes, buffer);
            return IntPtr.Zero;
        }

        void Display(IntPtr opaque, IntPtr picture)
        {
            // Each frame is made whole in a new array (the renderer hands on B,G,R, as a Windows bitmap
            // holds it), then published: an array that CurrentBytes has handed out is never written.
            byte[] frame = new byte[bufferSize];
            Marshal.Copy(buffer, frame, 0, bufferSize);
            for (int i = 0; i < bufferSize; i += 3)
            {
                byte r = frame[i];
                frame[i] = frame[i + 2];
                frame[i + 2] = r;
            }
            MemoryRenderer.frame = frame;
        }

        public void SetMedia(Uri uri, string[] options)
        {
            if (media != null) media.Dispose();
            media = new Media(libVLC, uri, options);
            player.Media = media;
        }

        public void Play() { player.Play(); }
        /// <summary>
        /// SetPause(true) only pauses, so a second call does not resume, unlike Vlc.DotNet.Core,
        /// whose Pause calls libvlc_media_player_pause, which toggles between pause and play.
        /// </summary>
        public void Pause() { player.SetPause(true); }
        public void Stop() { player.Stop(); }
        public bool IsPlaying() { return player.IsPlaying; }
        public float Position { get { return player.Position; } set { player.Position = value; } }
        public long Time { get { return player.Time; } set { player.Time = value; } }
        public long Length { get { return player.Length; } }
        public string AspectRatio { get { return player.AspectRatio; } }

        public void Dispose()
        {
            if (player == null) return;
            events.CompleteAdding();
            player.Stop();
            player.Dispose();
            if (media != null) media.Dispose();
            libVLC.Dispose();
            Marshal.FreeHGlobal(buffer);
            player = null;
        }
    }
}
