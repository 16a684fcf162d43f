/*
 * Test helpers: fresh temp folders, starting this build's programs under Mono inside a virtual X
 * display, driving the Unity host one frame at a time until a condition holds, plain polling, and
 * reading a file another process may still hold open. Test collections are set to run one after
 * another, not in parallel.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class Run
    {
        public static string Bin { get { return AppDomain.CurrentDomain.BaseDirectory; } }

        public static string TempDir()
        {
            // A new GUID in the name gives each call its own empty folder.
            string dir = Path.Combine(Path.GetTempPath(), "obmenex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Starts a program of this build under Mono; the arguments go as they are.</summary>
        public static Process Mono(string exe, string workDir, params string[] args)
        {
            // xvfb-run -a picks a free display number, so the program can open a window with no
            // screen attached.
            var info = new ProcessStartInfo("xvfb-run", "-a mono " + exe) { UseShellExecute = false, WorkingDirectory = workDir };
            foreach (string a in args) info.Arguments += " '" + a + "'";
            return Process.Start(info);
        }

        /// <summary>Runs frames of 20 ms until the condition holds; false after the timeout.</summary>
        public static bool Frames(Func<bool> until, double seconds = 10)
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                // The condition is checked only after RunFrame, so at least one frame of 0.02 runs
                // even when the condition already holds.
                UnityEngine.Host.RunFrame(0.02f);
                if (until()) return true;
                Thread.Sleep(5);
            }
            return false;
        }

        /// <summary>
        /// Unlike Frames, runs no frames: it only polls every 50 ms, for conditions that other
        /// threads or processes make true.
        /// </summary>
        public static bool Wait(Func<bool> until, double seconds = 10)
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                if (until()) return true;
                Thread.Sleep(50);
            }
            return false;
        }

        public static string ReadShared(string file)
        {
            if (!File.Exists(file)) return "";
            // Sharing ReadWrite and Delete lets the file be opened while another process still
            // writes or removes it; a missing file gives an empty string.
            using (var s = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var r = new StreamReader(s))
                return r.ReadToEnd();
        }
    }
}
