/*
 * Writes timestamped lines to Log/logger.txt under Application.dataPath through one shared
 * StreamWriter. The first message opens the writer, replacing any earlier file, and each line is
 * flushed as it is written. Warnings and errors are written the same way as plain messages. The
 * writer is closed on quit only by a Logger component present in a scene.
 */
using UnityEngine;
using System.IO;

public class Logger : MonoBehaviour
{
    private static string m_filePath = string.Empty;
    private static string m_fileName = string.Empty;
    private static string m_line = "\r\n";
    private static FileStream m_fs = null;
    private static StreamWriter writer = null;

    /// <summary>
    /// 初始化文件路径和名称
    /// </summary>
    private static void Init()
    {
        m_filePath = Application.dataPath + "/Log";
        m_fileName = Application.dataPath + "/Log/logger.txt";
        if (!Directory.Exists(m_filePath))
        {
            Directory.CreateDirectory(m_filePath);
        }

        writer = File.CreateText(m_fileName);
    }

    public static void Log(object message)
    {
        // A null message throws here through ToString.
        CreateLogMsg(message.ToString());
    }

    public static void LogFormat(string message, params object[] objs)
    {
        CreateLogMsg(message.ToString(), objs);
    }

    public static void LogWarning(string message)
    {
        CreateLogMsg(message.ToString());
    }

    public static void LogError(string message)
    {
        CreateLogMsg(message.ToString());
    }

    private void OnApplicationQuit()
    {
        if (writer == null)
        {
            return;
        }
        writer.Close();
        writer.Dispose();
    }

    private static void CreateLogMsg(string msg, object[] objs = null)
    {
        string strLog = string.Format("[{0}] : {1}", System.DateTime.Now.ToString(), msg);
        if (writer == null)
        {
            Init();
        }

        // Without arguments the line is written as it is, so braces in a plain message stay
        // literal. With arguments, the whole line, timestamp included, is used as a format string.
        if (objs == null)
        {
            writer.WriteLine(strLog);
        }
        else
        {
            writer.WriteLine(strLog, objs);
        }

        writer.Flush();
    }
}
