/*
 * Scene wraps the in-process media player. Register builds the example's scenes once per process,
 * Request writes a request JSON by string concatenation, and Open hands the request to
 * MediaCenter.MediaInfo before loading MediaScene. PictureTests then steps frames until
 * ProjectManager reports the expected texture name, and inspects CLProjecteeBase.m_left (its
 * texture and mesh UVs) together with the log under Application.dataPath. The last test builds the
 * start scene and sends open and close commands to BootLoader over TCP.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using OBMENEX;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The media player's scenes, built by the Player example, in this process.</summary>
    static class Scene
    {
        /// <summary>
        /// Guards Player.Scenes.Register so that it runs only once in this process, whatever order
        /// the tests run in.
        /// </summary>
        static bool registered;

        public static void Register()
        {
            if (registered) return;
            registered = true;
            Player.Scenes.Register();
        }

        public static string Request(string name, int type, int layout, string path)
        {
            // Fields are written in the order name, media_type, media_layout_type, online, path,
            // and online is always false.
            return "{\"name\":\"" + name + "\",\"media_type\":" + type + ",\"media_layout_type\":" + layout + ",\"online\":false,\"path\":\"" + path + "\"}";
        }

        /// <summary>What BootLoader does for a request: MediaCenter takes it, MediaScene loads.</summary>
        public static void Open(string request)
        {
            Register();
            MediaCenter.MediaInfo = new MediaInfo(request);
            SceneManager.LoadScene("MediaScene");
        }

        public static Texture2D ShownTexture(GameObject obj)
        {
            return (Texture2D)obj.GetComponent<MeshRenderer>().material.GetTexture("_MainTex");
        }

        public static string Log { get { return Run.ReadShared(Path.Combine(Application.dataPath, "Log", "logger.txt")); } }

        public static string Data(string file) { return Path.Combine(Run.Bin, "data", file); }
    }

    public class PictureTests
    {
        static bool Shows(string name)
        {
            // The texture takes the request's name, so this steps frames until the named picture
            // is on the projection.
            return Run.Frames(() => LProjectee_Toolkit.ProjectManager.GetTextureName() == name);
        }

        [Fact]
        public void OpensAJpgOnTheProjection()
        {
            Scene.Open(Scene.Request("sky", 1, 1, Scene.Data("sky.jpg")));
            Assert.True(Shows("sky"));
            GameObject shown = CLProjecteeBase.m_left;
            Assert.True(shown.activeInHierarchy);
            Assert.Equal("Projectee_Sphere180_Left", shown.name);
            Texture2D tex = Scene.ShownTexture(shown);
            // The test picture is 64x32; the colour at (10, 10) is checked against ranges wide
            // enough for JPEG loss.
            Assert.Equal(64, tex.width);
            Assert.Equal(32, tex.height);
            Color c = tex.GetPixel(10, 10);
            Assert.InRange(c.r, 0.74f, 0.83f);
            Assert.InRange(c.b, 0.15f, 0.24f);
            Assert.Equal("sky", GameObject.Find("PlayerUI").transform.Find("TopBar/TitleTxt").GetComponent<Text>().text);
            // Pictures get no bottom bar.
            Assert.False(GameObject.Find("PlayerUI").transform.Find("BottomBar").gameObject.activeSelf);
            Assert.Contains("picture size:64x32", Scene.Log);
        }

        [Fact]
        public void OpensABmpThroughBitMap()
        {
            string file = Path.Combine(Run.TempDir(), "pic.bmp");
            // 256 colours: entry i is B = i, G = 2i, R = 255 - i; pixel (x, y) takes entry 10x + y.
            var table = new byte[1024];
            for (int i = 0; i < 256; i++) { table[i * 4] = (byte)i; table[i * 4 + 1] = (byte)(2 * i); table[i * 4 + 2] = (byte)(255 - i); }
            // Bmp.Make builds a 3x2 file at 8 bits per pixel; for row y the delegate returns the
            // indices y, 10+y and 20+y for x = 0, 1 and 2.
            File.WriteAllBytes(file, Bmp.Make(3, 2, 8, 0, table, (y, w) => new byte[] { (byte)y, (byte)(10 + y), (byte)(20 + y) }));
            Scene.Open(Scene.Request("bmp", 1, 1, file));
            Assert.True(Shows("bmp"));
            Texture2D tex = Scene.ShownTexture(CLProjecteeBase.m_left);
            Assert.Equal(3, tex.width);
            // Pixel (2, 1) takes index 21, so R = 255 − 21 = 234, G = 42 and B = 21.
            Color c = tex.GetPixel(2, 1);
            Assert.Equal(234 / 255f, c.r, 3);
            Assert.Equal(42 / 255f, c.g, 3);
            Assert.Equal(21 / 255f, c.b, 3);
        }

        [Fact]
        public void MissingFileIsLoggedAndTheProjectionStaysBlack()
        {
            Scene.Open(Scene.Request("gone", 1, 1, "/nonexistent/gone.jpg"));
            // Steps frames until the load error appears; the projection keeps Unity's black
            // default texture.
            Assert.True(Run.Frames(() => Scene.Log.Contains("加载图片出错"), 5));
            Assert.Contains("目标文件不存在：/nonexistent/gone.jpg", Scene.Log);
            Assert.Equal("UnityBlack", LProjectee_Toolkit.ProjectManager.GetTextureName());
        }

        [Fact]
        public void RoamHasNoPlayerAndABadRequestIsLogged()
        {
            // media_type 3 selects no player, and the picture player stays inactive.
            Scene.Open(Scene.Request("roam", 3, 1, Scene.Data("sky.jpg")));
            Assert.Contains("no player", Scene.Log);
            Assert.False(GameObject.Find("MediaCenter").transform.Find("picture_player").gameObject.activeSelf);

            // Truncated JSON: MediaInfo handles the parse error itself, leaving name empty and the
            // type UNSUPPORT and logging the failure.
            var info = new MediaInfo("{\"name\":\"half\",\"media_type\":1,");
            Assert.Equal(string.Empty, info.name);
            Assert.Equal(MEDIA_TYPE.UNSUPPORT, info.mediaType);
            Assert.Contains("解析参数出错", Scene.Log);
        }

        static Vector2[] Uvs(GameObject obj) { return obj.GetComponent<MeshFilter>().mesh.uv; }

        [Fact]
        public void LayoutsMapTheEyesHalvesWithoutCompounding()
        {
            // LEFT_RIGHT on the single sphere: the left half of the picture.
            for (int i = 0; i < 2; i++)
            {
                // Opened twice with the same layout, the second pass must still map to 0..0.5
                // rather than halve the already halved UVs down to 0.25.
                Scene.Open(Scene.Request("lr", 1, 3, Scene.Data("sky.jpg")));
                Assert.True(Shows("lr"));
                Assert.Equal(0.5f, Uvs(CLProjecteeBase.m_left).Max(uv => uv.x), 4);
                Assert.Equal(1f, Uvs(CLProjecteeBase.m_left).Max(uv => uv.y), 4);
            }
            // TOP_BOTTOM: the upper half.
            Scene.Open(Scene.Request("tb", 1, 4, Scene.Data("sky.jpg")));
            Assert.True(Shows("tb"));
            // TOP_BOTTOM keeps the full width and uses v from 0.5 to 1.
            Assert.Equal(0.5f, Uvs(CLProjecteeBase.m_left).Min(uv => uv.y), 4);
            Assert.Equal(1f, Uvs(CLProjecteeBase.m_left).Max(uv => uv.x), 4);
            // LIGUANG: the LiGuang mesh, left-right mapped, the sphere hidden.
            Scene.Open(Scene.Request("lg", 1, 2, Scene.Data("sky.jpg")));
            Assert.True(Shows("lg"));
            // Layout 2 swaps the sphere for the LiGuang mesh, and Find returns null because the
            // sphere is no longer active.
            Assert.Equal("Projectee_LiGuang", CLProjecteeBase.m_left.name);
            Assert.Null(GameObject.Find("Projectee_Sphere180_Left"));
            Assert.Equal(0.5f, Uvs(CLProjecteeBase.m_left).Max(uv => uv.x), 4);
        }

        [Fact]
        public void BootLoaderReopensAndClosesOverTcp()
        {
            Scene.Register();
            UnityEngine.Host.BuildScene(() =>
            {
                Player.Scenes.BuildStart();
                // The listening port is a setting: another than the one the Player process tests use.
                GameObject.Find("BootLoader").GetComponent<BootLoader>().port = 12002;
            });
            using (var client = new TcpClient("127.0.0.1", 12002))
            {
                string request = Scene.Request("again", 1, 1, Scene.Data("sky.png"));
                // BootLoader's open command wraps the request under data with code 1; code 4
                // closes.
                byte[] open = Encoding.UTF8.GetBytes("{\"code\":1,\"data\":" + request + "}");
                client.GetStream().Write(open, 0, open.Length);
                Assert.True(Shows("again"));
                Assert.Equal(48, Scene.ShownTexture(CLProjecteeBase.m_left).width);
                Assert.NotNull(GameObject.Find("MediaCenter"));

                byte[] close = Encoding.UTF8.GetBytes("{\"code\":4}");
                client.GetStream().Write(close, 0, close.Length);
                // Closing removes the media objects and the UI but keeps the camera and
                // BootLoader.
                Assert.True(Run.Frames(() => GameObject.Find("MediaCenter") == null));
                Assert.Null(GameObject.Find("PlayerUI"));
                Assert.NotNull(GameObject.Find("Main Camera"));
                Assert.NotNull(GameObject.Find("BootLoader"));
            }
            // Kept across scenes, it goes here: a later test's quit would close its Logger's log.
            UnityEngine.Object.Destroy(GameObject.Find("BootLoader"));
        }
    }
}
