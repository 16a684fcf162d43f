/*
 * Launches a companion program for a JSON request passed on the command line. It reads the
 * request's media_type, looks up that type's section in LauncherConfig.txt, builds a path and
 * working directory from the section's work_directory and enter values, and starts the program
 * without waiting for it. Exceptions caught in Main, on the UI thread or elsewhere in the domain
 * are formatted and logged, and Logger.OnApplicationQuit runs as Main ends.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace WindowsVRBridge
{
    static class Program
    {
        /// <summary>
        /// Only PICTURE and VIDEO have explicit values; the rest count on, so ROAM is 3, PPT3D 4,
        /// LAB 5 and MODEL 6. An integer outside 1 to 6 matches no case below, leaving workDir and
        /// enterProgram empty.
        /// </summary>
        enum MEDIA_TYPE
        {
            PICTURE = 1,
            VIDEO = 2,
            ROAM,
            PPT3D,
            LAB,
            MODEL,
        }
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                // CatchException sends UI-thread exceptions to Application_ThreadException rather
                // than the default error dialog; this mode must be set before any window is
                // created.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                Application.ApplicationExit += Application_Exit;
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                string[] args = System.Environment.GetCommandLineArgs();
                FileInfo exeInfo = new FileInfo(args[0]);
                // Relative paths, including LauncherConfig.txt and the Path.Combine calls below,
                // resolve against the executable's folder rather than the caller's directory.
                System.Environment.CurrentDirectory = exeInfo.Directory.FullName;
                // args[0] is always the executable, so fewer than two entries means no request was
                // given.
                if( args.Length < 2)
                {
                    MessageBox.Show("启动Launcher需要传入参数");
                    return;
                }
                // The JSON is everything after the executable path, its closing quote if it was
                // quoted, and the separating space.
                string json = System.Environment.CommandLine.Substring(System.Environment.CommandLine.IndexOf(args[0]) + args[0].Length).TrimStart('"').Substring(1);
                Logger.LogFormat("ppt input params:{0}", System.Environment.CommandLine);
                Logger.LogFormat("json param:{0}", json);
                IJsonNode jsonObj = MyJson.Parse(json);
                // A media_type of 4, for example, becomes PPT3D and selects the "3dppt" config
                // section.
                MEDIA_TYPE mediaType = (MEDIA_TYPE)jsonObj.GetDictItem("media_type").AsInt();
                Logger.LogFormat("media_type:{0}", mediaType);
                FileInfo launcherConfig = new FileInfo("LauncherConfig.txt");
                if ( !launcherConfig.Exists)
                {
                    MessageBox.Show("未找到LauncherConfig.txt");
                    return;
                }
                // The whole config is read into memory and the reader is closed before parsing.
                StreamReader SR = launcherConfig.OpenText();
                String configContent = SR.ReadToEnd();
                SR.Close();
                SR.Dispose();
                IJsonNode launcherConfigJson = MyJson.Parse(configContent);
                Logger.LogFormat("config content:{0}", configContent);
                ProcessStartInfo processInfo = new ProcessStartInfo();
                string workDir = "";
                string enterProgram = "";
                string processArgs = "";
                switch(mediaType)
                {
                    case MEDIA_TYPE.PICTURE:
                    case MEDIA_TYPE.VIDEO:
                    case MEDIA_TYPE.ROAM:
                    case MEDIA_TYPE.MODEL:
                        // The config must hold a "media_player", "3dppt" and "lab" object, each
                        // with string keys work_directory and enter.
                        workDir = launcherConfigJson.GetDictItem("media_player").GetDictItem("work_directory").AsString();
                        enterProgram = launcherConfigJson.GetDictItem("media_player").GetDictItem("enter").AsString();
                        // Only media player types pass the request on, quoted and with embedded
                        // quotes escaped, so the JSON survives as a single argument.
                        processArgs = "\"" + json.Replace("\"", "\\\"") + "\"";
                        break;
                    case MEDIA_TYPE.PPT3D:
                        workDir = launcherConfigJson.GetDictItem("3dppt").GetDictItem("work_directory").AsString();
                        enterProgram = launcherConfigJson.GetDictItem("3dppt").GetDictItem("enter").AsString();
                        break;
                    case MEDIA_TYPE.LAB:
                        workDir = launcherConfigJson.GetDictItem("lab").GetDictItem("work_directory").AsString();
                        enterProgram = launcherConfigJson.GetDictItem("lab").GetDictItem("enter").AsString();
                        break;
                }

                // workDir and enterProgram are joined by plain concatenation, so work_directory
                // needs a trailing separator: "player\" plus "Run.exe" gives
                // exeDir\player\Run.exe, while "player" gives exeDir\playerRun.exe.
                processInfo.FileName = Path.Combine(System.Environment.CurrentDirectory, workDir + enterProgram);
                processInfo.Arguments = processArgs;
                processInfo.WorkingDirectory = Path.Combine(System.Environment.CurrentDirectory, workDir);
                // The started process is not awaited; the launcher logs and exits straight after.
                Process.Start(processInfo);
                Logger.LogFormat("WorkingDirectory:{0}", processInfo.WorkingDirectory);
                Logger.Log("Program end");
            }
            catch( Exception ee )
            {
                // Records the timestamp, exception type, message and stack trace in the same
                // layout as Application_ThreadException.
                string logStr = "";
                string header = "出现应用程序未处理的异常：" + System.DateTime.Now.ToString() + "\r\n";
                if (ee != null)
                {
                    logStr = string.Format(header + "异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ee.GetType().Name, ee.Message, ee.StackTrace);
                }
                else
                {
                    logStr = string.Format("应用程序线程错误:{0}", ee);
                }
                Logger.Log(logStr);
            }
            finally
            {
                // Runs on every way out of Main, including the early returns after a missing
                // argument or config file.
                Logger.OnApplicationQuit();
            }
        }
        static void Application_Exit(object sender, EventArgs e)
        {
            Logger.Log("Application_Exit");
        }
        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            string logStr = "";
            string header = "出现应用程序未处理的异常：" + System.DateTime.Now.ToString() + "\r\n";
            Exception ee = e.Exception;
            if (ee != null)
            {
                logStr = string.Format(header + "异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ee.GetType().Name, ee.Message, ee.StackTrace);
            }
            else
            {
                logStr = string.Format("应用程序线程错误:{0}", e);
            }
            Logger.Log(logStr);
        }
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string logStr = "";
            // ExceptionObject is typed as object and need not be an Exception, hence the as-cast
            // and the fallback message that formats the event args instead.
            Exception error = e.ExceptionObject as Exception;
            string header = "出现应用程序未处理的异常：" + System.DateTime.Now.ToString() + "\r\n";
            if (error != null)
            {
                logStr = string.Format(header + "Application UnhandledException:{0};\n\r堆栈信息:{1}", error.Message, error.StackTrace);
            }
            else
            {
                logStr = string.Format("Application UnhandledError:{0}", e);
            }
            Logger.Log(logStr);
        }
    }
}
