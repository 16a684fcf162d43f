/*
 * Runs the launcher exe under Mono from a fresh temp folder that holds a copy of it, three entry
 * folders (mp, ppt and lab), each with lab.sh, and an optional LauncherConfig.txt that maps
 * media_player, 3dppt and lab to those folders. Each routing test sends a JSON request and reads
 * the lab.log that the started script writes in its own folder. It checks which entry started,
 * with how many arguments, and that the other entries wrote nothing. Requests the launcher cannot
 * act on are expected to leave it waiting on a message box, so those tests kill the process
 * instead of waiting for it to exit.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>The launcher's Main, run as its exe from a folder with a LauncherConfig.txt of the test's own.</summary>
    public class LauncherTests
    {
        static string Setup(bool config = true)
        {
            string dir = Run.TempDir();
            File.Copy(Path.Combine(Run.Bin, "WindowsVRBridge.exe"), Path.Combine(dir, "WindowsVRBridge.exe"));
            foreach (string entry in new[] { "mp", "ppt", "lab" })
            {
                Directory.CreateDirectory(Path.Combine(dir, entry));
                File.Copy(Path.Combine(Run.Bin, "lab.sh"), Path.Combine(dir, entry, "lab.sh"));
                // chmod +x lets the launcher execute the copied script, and the wait makes the
                // mode change finish before the next copy or launch.
                Process.Start("chmod", "+x " + Path.Combine(dir, entry, "lab.sh")).WaitForExit();
            }
            // With config false no LauncherConfig.txt is written, which
            // MissingConfigShowsTheMessageBox needs; each work_directory is relative to dir and
            // ends in a slash.
            if (config)
                File.WriteAllText(Path.Combine(dir, "LauncherConfig.txt"),
                    "{\"media_player\":{\"work_directory\":\"mp/\",\"enter\":\"lab.sh\"},\"3dppt\":{\"work_directory\":\"ppt/\",\"enter\":\"lab.sh\"},\"lab\":{\"work_directory\":\"lab/\",\"enter\":\"lab.sh\"}}");
            return dir;
        }

        static string Started(string dir, string entry)
        {
            string log = Path.Combine(dir, entry, "lab.log");
            Run.Wait(() => File.Exists(log), 5);
            return Run.ReadShared(log);
        }

        static void Launch(string dir, params string[] request)
        {
            var p = Run.Mono(Path.Combine(dir, "WindowsVRBridge.exe"), Path.GetTempPath(), request);
            // The 30 second limit turns a launcher stuck on its message box into a failed assert
            // rather than a hung test.
            Assert.True(p.WaitForExit(30000));
        }

        [Fact]
        public void PictureRequestStartsTheMediaPlayerWithTheRequest()
        {
            string dir = Setup();
            string request = "{\"name\":\"my sky\",\"media_type\":1,\"media_layout_type\":1,\"online\":false,\"path\":\"/tmp/my sky.jpg\"}";
            // Under Mono the launcher's command line is its arguments joined by spaces.
            Launch(dir, request.Split(' '));
            // The request was split on its one space into two Mono arguments, yet the script
            // reports 1 argument, so the launcher must pass the whole request on as a single
            // argument.
            Assert.Equal("lab started in " + Path.Combine(dir, "mp") + " with 1 argument(s): " + request + "\n", Started(dir, "mp"));
            string log = File.ReadAllText(Path.Combine(dir, "Log", "logger.txt"));
            Assert.Contains("json param:" + request, log);
            Assert.Contains("media_type:PICTURE", log);
            Assert.False(File.Exists(Path.Combine(dir, "ppt", "lab.log")));
        }

        [Fact]
        public void PptRequestStarts3dpptWithoutArguments()
        {
            string dir = Setup();
            Launch(dir, "{\"media_type\":4}");
            Assert.Equal("lab started in " + Path.Combine(dir, "ppt") + " with 0 argument(s): \n", Started(dir, "ppt"));
            Assert.False(File.Exists(Path.Combine(dir, "mp", "lab.log")));
        }

        [Fact]
        public void LabRequestStartsLabWithoutArguments()
        {
            string dir = Setup();
            Launch(dir, "{\"media_type\":5}");
            Assert.Equal("lab started in " + Path.Combine(dir, "lab") + " with 0 argument(s): \n", Started(dir, "lab"));
        }

        /// <summary>The message box waits for a click: the launcher is still running and has started nothing.</summary>
        static void AssertMessageBoxAndNothingStarted(string dir, params string[] args)
        {
            var p = Run.Mono(Path.Combine(dir, "WindowsVRBridge.exe"), dir, args);
            try
            {
                // WaitForExit(4000) returning false means the process is still alive after 4
                // seconds, which is taken as the message box waiting for a click.
                Assert.False(p.WaitForExit(4000));
                foreach (string entry in new[] { "mp", "ppt", "lab" })
                    Assert.False(File.Exists(Path.Combine(dir, entry, "lab.log")));
            }
            finally
            {
                // pkill -f matches the full command line, so only the launcher copy in this dir is
                // killed, and it is killed even when an assert above failed.
                Process.Start("pkill", "-f " + Path.Combine(dir, "WindowsVRBridge.exe")).WaitForExit();
                p.WaitForExit(5000);
            }
        }

        [Fact]
        public void NoArgumentShowsTheMessageBox()
        {
            AssertMessageBoxAndNothingStarted(Setup());
        }

        [Fact]
        public void MissingConfigShowsTheMessageBox()
        {
            string dir = Setup(config: false);
            AssertMessageBoxAndNothingStarted(dir, "{\"media_type\":1}");
            // Even without a config, the request was parsed and logged as PICTURE before the
            // message box appeared.
            Assert.Contains("media_type:PICTURE", Run.ReadShared(Path.Combine(dir, "Log", "logger.txt")));
        }
    }
}
