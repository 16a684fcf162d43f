/*
 * Drives the model viewer inside the test process. Open registers the scenes, sets
 * Loader.FileFullName as a request would, loads ModelScene and runs one frame, after which the
 * model sits under a root named "New Game Object". Later frames are stepped by hand with
 * UnityEngine.Host.RunFrame, and fake mouse, key, axis and touch input is set on Input before each
 * frame. Each assertion therefore sees the state after a known number of frames and time steps.
 * The last test builds the PPT scene instead and talks to its PreloadServer over TCP with
 * length-prefixed packets, checking the log, the shown model and Application.runInBackground.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Models shown through Loader in the example's ModelScene, and the 3D PPT program's protocol.</summary>
    public class ModelTests
    {
        static Transform Open(string file)
        {
            Scene.Register();
            // What BootLoader does for a media_type 6 request.
            Loader.FileFullName = Scene.Data(file);
            SceneManager.LoadScene("ModelScene");
            UnityEngine.Host.RunFrame(0.02f);
            return GameObject.Find("New Game Object").transform;
        }

        static int Count(string text, string part)
        {
            // Split gives one more piece than there are matches: "aXbXc" split on "X" gives 3
            // pieces, so the count is 2.
            return text.Split(new[] { part }, StringSplitOptions.None).Length - 1;
        }

        [Fact]
        public void OpensAModelAndFitsTheCameraThenOrbitsAndZoomsWithinLimits()
        {
            Transform root = Open("tall.obj");
            Assert.Equal(1, root.childCount);
            Transform camera = Camera.main.transform;
            // Size 4 at a field of view of 60: 4 / tan(40°).
            float distance = 4f / Mathf.Tan(40f * Mathf.Deg2Rad);
            Assert.Contains("Play model:" + Scene.Data("tall.obj") + ", camera distance:" + distance, Scene.Log);
            // The camera may sit up to 5% closer than the fitted distance, but never farther than
            // it.
            Assert.InRange(Vector3.Distance(camera.position, root.position), distance * 0.95f, distance + 0.001f);
            // The model is moved onto its root.
            Bounds bounds = root.GetComponentInChildren<Renderer>().bounds;
            Assert.True(bounds.center.magnitude < 1e-3f, bounds.center.ToString());

            // It eases towards the start angle until the user takes over.
            for (int i = 0; i < 20; i++) UnityEngine.Host.RunFrame(0.05f);
            // After 20 frames of 0.05 s the pitch must have settled between 20 and 31 degrees.
            Assert.InRange(camera.eulerAngles.x, 20f, 31f);

            Input.mousePosition = new Vector3(960, 540, 0);
            Input.SetMouseButton(0, true);
            UnityEngine.Host.RunFrame(0.2f);
            // With the button held, Mouse Y of -100 pushes the pitch far past any limit, and the
            // assert shows it is held at 50 degrees.
            Input.SetAxis("Mouse Y", -100);
            UnityEngine.Host.RunFrame(0.2f);
            Assert.Equal(50f, camera.eulerAngles.x, 2);
            Input.SetAxis("Mouse Y", 100);
            Input.SetAxis("Mouse X", 10);
            UnityEngine.Host.RunFrame(0.2f);
            // The opposite push stops at 310, which is -50 as eulerAngles reports it, so the pitch
            // stays within ±50 degrees even with Mouse X also set.
            Assert.Equal(310f, camera.eulerAngles.x, 2);
            Input.SetMouseButton(0, false);
            Input.SetAxis("Mouse ScrollWheel", 100);
            UnityEngine.Host.RunFrame(0.2f);
            // Large scrolls clamp the zoom: in to a fifth of the fitted distance and out to twice
            // it.
            Assert.Equal(distance / 5, Vector3.Distance(camera.position, root.position), 3);
            Input.SetAxis("Mouse ScrollWheel", -100);
            UnityEngine.Host.RunFrame(0.2f);
            Assert.Equal(distance * 2, Vector3.Distance(camera.position, root.position), 3);

            // Played again while looking up (pitch -50), a touch takes over from that pitch.
            camera.GetComponent<CameraViewTransform>().init(root);
            Input.SetMouseButton(0, true);
            // A touch together with the held button for two frames; both are cleared before the
            // pitch is checked.
            Input.SetTouches(new Touch());
            UnityEngine.Host.RunFrame(0.2f);
            UnityEngine.Host.RunFrame(0.2f);
            Input.SetTouches();
            Input.SetMouseButton(0, false);
            Assert.Equal(310f, camera.eulerAngles.x, 2);
        }

        [Fact]
        public void MissingModelIsLoggedAndNothingShows()
        {
            Scene.Register();
            Loader.FileFullName = "/nonexistent/model.obj";
            SceneManager.LoadScene("ModelScene");
            UnityEngine.Host.RunFrame(0.02f);
            // Nothing is created when the file cannot be read, and the error line names the path
            // exactly as it was given.
            Assert.Null(GameObject.Find("New Game Object"));
            Assert.Contains("[Error][Loader] Can't load model file:/nonexistent/model.obj", Scene.Log);
        }

        [Fact]
        public void BackgroundsSwitchByToggleAndWrapWithQAndE()
        {
            Open("cube.obj");
            Assert.Equal("Day", RenderSettings.skybox.name);
            GameObject light = GameObject.Find("Light");
            Assert.NotNull(light);
            // The light is deactivated first, so Find cannot see it anyway; light == null uses
            // Unity's destroyed-object equality, so it proves the toggle destroyed the object
            // rather than hid it.
            light.SetActive(false);

            Toggle[] toggles = GameObject.Find("Backgrounds").GetComponent<ChangeBackground>().toggleList;
            // Turning on the second toggle switches the skybox and turns the first toggle off.
            toggles[1].isOn = true;
            Assert.Equal("Dusk", RenderSettings.skybox.name);
            Assert.False(toggles[0].isOn);
            Assert.True(light == null);
            Assert.Null(GameObject.Find("Light"));

            // Each key press is one frame down and one frame up; E steps forward from Dusk to
            // Night and then wraps to Day.
            Input.SetKey(KeyCode.E, true);
            UnityEngine.Host.RunFrame(0.02f);
            Input.SetKey(KeyCode.E, false);
            UnityEngine.Host.RunFrame(0.02f);
            Assert.Equal("Night", RenderSettings.skybox.name);
            Input.SetKey(KeyCode.E, true);
            UnityEngine.Host.RunFrame(0.02f);
            Input.SetKey(KeyCode.E, false);
            UnityEngine.Host.RunFrame(0.02f);
            Assert.Equal("Day", RenderSettings.skybox.name);
            // Q steps backwards from Day and wraps to Night, the last of the three, and the
            // matching toggle follows; here the check comes right after the release, with no extra
            // frame.
            Input.SetKey(KeyCode.Q, true);
            UnityEngine.Host.RunFrame(0.02f);
            Input.SetKey(KeyCode.Q, false);
            Assert.Equal("Night", RenderSettings.skybox.name);
            Assert.True(toggles[2].isOn);
        }

        [Fact]
        public void DoubleClickOnTheModelShakesIt()
        {
            Transform root = Open("cube.obj");
            Action<Vector3> doubleClick = at =>
            {
                Input.mousePosition = at;
                for (int i = 0; i < 2; i++)
                {
                    Input.SetMouseButton(0, true);
                    UnityEngine.Host.RunFrame(0.02f);
                    Input.SetMouseButton(0, false);
                    UnityEngine.Host.RunFrame(0.02f);
                }
            };
            // Zoomed out, a double click beside the model does nothing.
            for (int i = 0; i < 2; i++)
            {
                // Two scrolls out make the model small on screen, so a double click at (10, 10)
                // misses it and the root stays at the origin.
                Input.SetAxis("Mouse ScrollWheel", -100);
                UnityEngine.Host.RunFrame(0.2f);
            }
            doubleClick(new Vector3(10, 10, 0));
            Assert.Equal(Vector3.zero, root.position);

            // At (960, 540), the point also used for the drag above, the double click hits the
            // model: it is thrown more than 50 units away and then settles back within 1 unit of
            // the origin over 30 frames of 0.2 s.
            doubleClick(new Vector3(960, 540, 0));
            Assert.True(Vector3.Distance(root.position, Vector3.zero) > 50f);
            for (int i = 0; i < 30; i++) UnityEngine.Host.RunFrame(0.2f);
            Assert.True(Vector3.Distance(root.position, Vector3.zero) < 1f);
        }

        /// <summary>
        /// Packet layout: a 4-byte length, a 4-byte cmd and then the UTF-8 path, with both integers
        /// in host byte order from BitConverter. By default the length counts all three parts (8 +
        /// path bytes); a non-negative length argument overrides it to build malformed packets.
        /// </summary>
        static byte[] Packet(int cmd, string file, int length = -1)
        {
            byte[] path = Encoding.UTF8.GetBytes(file);
            return BitConverter.GetBytes(length < 0 ? 8 + path.Length : length).Concat(BitConverter.GetBytes(cmd)).Concat(path).ToArray();
        }

        [Fact]
        public void PptServerPreloadsPlaysAndSetsTheBackgroundFlags()
        {
            Scene.Register();
            // null so that no model is opened before the server asks for one.
            Loader.FileFullName = null;
            PreloadServer server = null;
            UnityEngine.Host.BuildScene(() =>
            {
                Player.Scenes.BuildPpt();
                server = GameObject.Find("PreloadServer").GetComponent<PreloadServer>();
                // The listening port is a setting: another than the one the process tests use.
                server.port = 12003;
            });
            Action<byte[]> send = data =>
            {
                using (var client = new TcpClient("127.0.0.1", 12003))
                {
                    client.GetStream().Write(data, 0, data.Length);
                    // The condition is never true, so Run.Frames keeps stepping frames until its
                    // 0.4 limit runs out, giving the scene time to read and act on the packet
                    // while the connection is still open.
                    Run.Frames(() => false, 0.4);
                }
            };
            string cube = Scene.Data("cube.obj"), tall = Scene.Data("tall.obj");
            // cmd 1 only preloads: the load is logged but nothing is shown.
            send(Packet(1, cube));
            Assert.Contains("Model loaded:" + cube, Scene.Log);
            Assert.Null(GameObject.Find("New Game Object"));

            Application.runInBackground = false;
            // cmd 2 plays and sets runInBackground; setting the flag to false first makes the true
            // that follows the result of this packet.
            send(Packet(2, tall));
            Transform shown = GameObject.Find("New Game Object").transform;
            Assert.Equal(4f, shown.GetComponentInChildren<Renderer>().bounds.size.y, 3);
            Assert.True(Application.runInBackground);

            // Playing the preloaded cube must reuse it: the number of load lines does not grow,
            // the tall model is hidden and the 1-unit cube is shown.
            int loads = Count(Scene.Log, "Model loaded:" + cube);
            send(Packet(2, cube));
            Assert.Equal(loads, Count(Scene.Log, "Model loaded:" + cube));
            Assert.False(shown.gameObject.activeSelf);
            Assert.Equal(1f, GameObject.Find("New Game Object").GetComponentInChildren<Renderer>().bounds.size.y, 3);

            // cmd 3 clears runInBackground and cmd 4 sets it again.
            send(Packet(3, ""));
            Assert.False(Application.runInBackground);
            send(Packet(4, ""));
            Assert.True(Application.runInBackground);

            // Too short, or a length beyond the data: ignored.
            send(new byte[] { 20, 0, 0, 0, 2, 0 });
            // A declared length of 200 is beyond the bytes sent, and 2 is below the 8-byte header;
            // afterwards the flag is still true and the cube is still shown, so none of these
            // packets acted.
            send(Packet(2, tall, 200));
            send(Packet(3, "", 2));
            Assert.True(Application.runInBackground);
            Assert.Equal(1f, GameObject.Find("New Game Object").GetComponentInChildren<Renderer>().bounds.size.y, 3);
        }
    }
}
