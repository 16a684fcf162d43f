/*
 * Runs the built Player example as a separate Mono process from its own bin folder, talks to it on
 * port 12001 and follows its progress through Player_Data/Log/logger.txt. Start deletes the old
 * log and waits until the process logs that it listens or that BootLoader woke. Send connects,
 * writes one buffer and pauses 300 ms before closing. Stop kills the process by its command line.
 * Each test wraps its checks in try/finally so the player is killed even when an assert fails.
 */
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>The built Player example started as the README says.</summary>
    public class PlayerProcessTests
    {
        public static string PlayerDir
        {
            // Derived from the tests' bin path by replacing tests/bin with examples/Player/bin, so
            // both build trees must sit under the same root.
            get { return Run.Bin.Replace(Path.Combine("tests", "bin"), Path.Combine("examples", "Player", "bin")); }
        }

        public static void Send(byte[] data)
        {
            using (var client = new TcpClient("127.0.0.1", 12001))
            {
                client.GetStream().Write(data, 0, data.Length);
                // The pause keeps the connection open long enough for the player to read the data
                // before the socket closes.
                System.Threading.Thread.Sleep(300);
            }
        }

        public static Process Start(string log, params string[] args)
        {
            File.Delete(log);
            Process p = Run.Mono(Path.Combine(PlayerDir, "Player.exe"), PlayerDir, args);
            Assert.True(Run.Wait(() => Run.ReadShared(log).Contains("Listen") || Run.ReadShared(log).Contains("BootLoader.Awake")));
            return p;
        }

        public static void Stop(Process p)
        {
            Process.Start("pkill", "-f " + Path.Combine(PlayerDir, "Player.exe")).WaitForExit();
            p.WaitForExit(5000);
        }

        [Fact]
        public void OpensAPictureThenReopensAndClosesOverTcp()
        {
            string log = Path.Combine(PlayerDir, "Player_Data", "Log", "logger.txt");
            // One argument that holds a space, as the launcher passes it.
            Process p = Start(log, Scene.Request("my sky", 1, 1, Scene.Data("sky.jpg")));
            try
            {
                Assert.True(Run.Wait(() => Run.ReadShared(log).Contains("picture size:64x32")));
                // The first send may come before the listener is up; a SocketException makes the
                // condition false, so Run.Wait tries again.
                Assert.True(Run.Wait(() => { try { Send(Encoding.UTF8.GetBytes("{\"code\":1,\"data\":" + Scene.Request("two", 1, 1, Scene.Data("sky.png")) + "}")); return true; } catch (SocketException) { return false; } }));
                Assert.True(Run.Wait(() => Run.ReadShared(log).Contains("picture size:48x24")));
                Send(Encoding.UTF8.GetBytes("{\"code\":4}"));
                Assert.True(Run.Wait(() => Run.ReadShared(log).Contains("关闭当前播放资源")));
                // Close code 4 stops playback but leaves the process running.
                Assert.False(p.HasExited);
            }
            finally
            {
                Stop(p);
            }
        }

        [Fact]
        public void OpensAModelFromARequest()
        {
            string log = Path.Combine(PlayerDir, "Player_Data", "Log", "logger.txt");
            Process p = Start(log, Scene.Request("cube", 6, 1, Scene.Data("cube.obj")));
            try
            {
                // The cube is 1 unit tall, so the fitted distance is 1 / tan(40°) ≈ 1.1918, which
                // starts with the 1.19 checked here.
                Assert.True(Run.Wait(() => Run.ReadShared(log).Contains("Play model:" + Scene.Data("cube.obj") + ", camera distance:1.19")));
            }
            finally
            {
                Stop(p);
            }
        }

        [Fact]
        public void PptStartPreloadsAndPlaysOverTcp()
        {
            string log = Path.Combine(PlayerDir, "Player_Data", "Log", "logger.txt");
            File.Delete(log);
            // The script is started directly (UseShellExecute false) rather than through Run.Mono,
            // so it must be executable itself.
            Process p = Process.Start(new ProcessStartInfo(Path.Combine(PlayerDir, "3dppt.sh")) { UseShellExecute = false });
            try
            {
                Assert.True(Run.Wait(() => Run.ReadShared(log).Contains("Start to Listen ip:127.0.0.1, port:12001")));
                // Sent first: a 6-byte packet whose header claims a length of 9, which must not
                // block the valid packets that follow.
                Send(new byte[] { 9, 0, 0, 0, 1, 0 });
                foreach (var packet in new[] { new { cmd = 1, file = "cube.obj" }, new { cmd = 2, file = "tall.obj" } })
                {
                    byte[] path = Encoding.UTF8.GetBytes(Scene.Data(packet.file));
                    var data = new System.Collections.Generic.List<byte>(System.BitConverter.GetBytes(8 + path.Length));
                    data.AddRange(System.BitConverter.GetBytes(packet.cmd));
                    data.AddRange(path);
                    Send(data.ToArray());
                }
                Assert.True(Run.Wait(() => Run.ReadShared(log).Contains("Play model:" + Scene.Data("tall.obj"))));
                string text = Run.ReadShared(log);
                Assert.Contains("Receive preload command, file:" + Scene.Data("cube.obj"), text);
                // Exactly two " command, file:" lines, one for the preload and one for the play,
                // so the short packet logged no command.
                Assert.Equal(2, text.Split(new[] { " command, file:" }, System.StringSplitOptions.None).Length - 1);
            }
            finally
            {
                Stop(p);
            }
        }
    }
}
