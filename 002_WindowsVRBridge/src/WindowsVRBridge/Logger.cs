/*
 * Writes timestamped lines to Log/logger.txt under the application's base directory, opening the
 * file on the first message and flushing after every line so each one reaches disk at once.
 * File.CreateText starts the file empty on each open.
 */
using System;
using System.IO;

namespace WindowsVRBridge
{
    /// <summary>
    /// The launcher's file log, Log/logger.txt beside the exe, in the format of the player's Logger.
    /// </summary>
    static class Logger
    {
        private static StreamWriter writer = null;

        public static void Log(object message)
        {
            CreateLogMsg(message.ToString(), null);
        }

        public static void LogFormat(string message, params object[] objs)
        {
            // The text is a composite format string even with no arguments, since params then
            // passes an empty array rather than null; Log's text is written as is.
            CreateLogMsg(message, objs);
        }

        public static void OnApplicationQuit()
        {
            if (writer != null)
            {
                writer.Close();
                writer = null;
            }
        }

        private static void CreateLogMsg(string msg, object[] objs)
        {
            if (writer == null)
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                Directory.CreateDirectory(dir);
                writer = File.CreateText(Path.Combine(dir, "logger.txt"));
            }
            string strLog = string.Format("[{0}] : {1}", DateTime.Now.ToString(), msg);
            if (objs == null)
                writer.WriteLine(strLog);
            else
                writer.WriteLine(strLog, objs);
            writer.Flush();
        }
    }
}
