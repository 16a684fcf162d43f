/*
 * Boots the player: on Awake it survives scene loads, reads a media request from the command line,
 * opens the matching scene, then listens on a local TCP port for further commands. Socket
 * callbacks run on thread-pool threads, so each received chunk is copied into lstRcvBuffer under
 * bufferlocker and drained on the main thread in Update. There each chunk is treated as one JSON
 * command: code 1 opens new media and code 4 reloads the Boot scene. One client is served at a
 * time; on disconnect or error its socket is closed and accepting starts again.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using UnityEngine.SceneManagement;

using System.IO;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;


public class BootLoader : MonoBehaviour {
    private Thread serverThread = null;
    private Socket server = null;
    private Socket client = null;
    // Set on quit, before the sockets close: a pending receive that they end then just ends.
    private volatile bool isQuitting = false;

    //服务器端口
    public int port = 12001;
    //服务器IP
    public string host = "127.0.0.1";
    /// <summary>
    /// Received chunks waiting for Update; the socket callback adds and Update removes, both under
    /// bufferlocker.
    /// </summary>
    private List<byte[]> lstRcvBuffer = new List<byte[]>();
    /// <summary>
    /// One receive buffer, reused by every BeginReceive; each chunk is copied out before the next
    /// receive starts, so queued data is not overwritten.
    /// </summary>
    byte[] buffer = new byte[1024];
    object bufferlocker = new object();
    void Awake () {
        Logger.Log("BootLoader.Awake");
        // Kept across scene loads, so the server and its queue outlive the scenes this class
        // loads.
        DontDestroyOnLoad (this);

        MediaInfo info = ParseMediaInfoFromCmdline();
        if (info != null)
        {
            Logger.LogFormat("mMediaInfo.mediaType :{0}", info.mediaType);
            Logger.LogFormat("media_type:{0}",info.mediaType);
            SwitchPlayer (info);
        }
     
        // Runs after SwitchPlayer; the scene load is asynchronous, so the server starts within
        // this same Awake.
        StartupServer ();

    }


    void OnApplicationQuit()
    {
        isQuitting = true;
        if (server != null)
        {
            server.Close();
        }
        CloseClientSocket(client);
    }
    /// <summary>
    /// Picture, video and roam share MediaScene and pass the request through MediaCenter.MediaInfo.
    /// A model passes only its path to Loader and opens ModelScene, and other types are ignored.
    /// </summary>
    void SwitchPlayer(MediaInfo mediaInfo){
        switch (mediaInfo.mediaType) {
		case MEDIA_TYPE.PICTURE:
		case MEDIA_TYPE.VIDEO:
		case MEDIA_TYPE.ROAM:
			MediaCenter.MediaInfo = mediaInfo;
			SceneManager.LoadSceneAsync ("MediaScene");	
			break;
		case MEDIA_TYPE.MODEL:
			Loader.FileFullName = mediaInfo.path;
			SceneManager.LoadSceneAsync ("ModelScene");
			break;
		default :
			
			break;
		}
    }


    /// <summary>
    /// 开机后，若没有收到广播事件，则通过pc端的媒体信息播放
    /// </summary>
    MediaInfo ParseMediaInfoFromCmdline()
    {
        // Argument 0 is the executable, so fewer than two arguments means no request: an error is
        // logged, null is returned and Awake skips SwitchPlayer.
        if (Environment.GetCommandLineArgs().Length < 2)
        {
            Logger.LogError("传入参数不正确");
        }
        else
        {
            //cmdline: E:/Android/Game/abc.jpg img 0 c:/path/userdata/setting.xml
            string cmdline = Environment.CommandLine;
            Logger.LogFormat("cmdLine:{0}", cmdline);
            Logger.LogFormat("Environment.GetCommandLineArgs()[0]:{0}", Environment.GetCommandLineArgs()[0]);
            // The arguments after the executable, joined by spaces, go to MediaInfo: a request in one
            // argument that holds spaces stays whole (the command line would quote it).
            string jsonStr = string.Join(" ", Environment.GetCommandLineArgs(), 1, Environment.GetCommandLineArgs().Length - 1);//jsonStr:E:/Android/Game/abc.jpg img 0 c:/path/userdata/setting.xml
            return new MediaInfo(jsonStr);
        }
        return null;
    }


    void StartupServer(){
        // IPAddress.Parse and Bind throw if the host is not an address or the port is taken, which
        // ends Awake here; Listen(1) allows a backlog of one pending connection.
        IPAddress ip = IPAddress.Parse(host);
        IPEndPoint point = new IPEndPoint(ip, port);

        server = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        server.Bind(point);
        server.Listen(1);

        StartAccept();
    }

    void StartAccept()
    {
        // OnAccept runs on a thread-pool thread; the next accept starts only through
        // RestartAccept, so one client is served at a time.
        server.BeginAccept(new AsyncCallback(OnAccept), server);
    }

    public void OnAccept(IAsyncResult ar)
    {
        try
        {
            client = server.EndAccept(ar);
        }
        catch (ObjectDisposedException)
        {
            // The listener was closed on quit: the pending accept just ends.
            return;
        }
        Logger.LogFormat("……OnAccept……client:{0}", client.Handle.ToString());
        // Starts the receive loop; each OnReceive starts the next receive, so one stays pending at
        // a time.
        client.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(OnReceive), client);
    }

    private void OnReceive(IAsyncResult ar)
    {
        Socket socket = ar.AsyncState as Socket;
        int count = 0;
        try
        {
            count = socket.EndReceive(ar);
            // A positive count is copied out of the shared buffer into its own array; zero means
            // the peer closed the connection, so the socket is closed and accepting resumes.
            if (count > 0)
            {
                byte[] data = new byte[count];
                Array.Copy(buffer, 0, data, 0, count);
                lock (bufferlocker) { 
                    lstRcvBuffer.Add(data); 
                }
            }
            else
            {
                _Log.Error(null, "Receive data byte count:{0}, will close socket!", count);
                RestartAccept(socket);
                return;
            }
            socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None,
                                new AsyncCallback(OnReceive), socket);
        }
        catch (SocketException e)
        {
            if (isQuitting)
            {
                // The socket was closed on quit, and Mono often ends the pending receive with
                // this exception ("interrupted"): it just ends, as below.
                return;
            }
            _Log.Error(null, e.StackTrace);
            RestartAccept(socket);
        }
        catch (ObjectDisposedException)
        {
            // The socket was closed on quit: the pending receive just ends.
        }
       
    }


    /// <summary>
    /// The first message is read and removed under the lock against the receive thread.
    /// </summary>
    void Update()
    {
        while (lstRcvBuffer.Count > 0)
        {

            byte[] bufferData;
            lock (bufferlocker)
            {
                bufferData = lstRcvBuffer[0];
                lstRcvBuffer.RemoveAt(0);
            }
            // Processing runs outside the lock, so a slow scene switch does not hold up the
            // receive thread.
            ProcessData(bufferData);

        }
    }

    private void ProcessData(byte[] data)
    {
        string strData = Encoding.UTF8.GetString(data);

        Logger.LogFormat("receive data:{0}", strData);

        // A chunk such as {"code":1,"data":{...}} passes the text of data to MediaInfo and opens
        // it; code 4 returns to the Boot scene, and any other code is ignored.
        IJsonNode command = MyJson.Parse(strData);

        int code = command.GetDictItem("code").AsInt();
        if (code == 1)
        {
            string jsonStr = command.GetDictItem("data").ToString();
            Logger.LogFormat("重新打开：{0}", jsonStr);
            MediaInfo info = new MediaInfo(jsonStr);

            SwitchPlayer(info);
        }
        else
        {
            //关闭媒体文件
            if (code == 4)
            {
                Logger.Log("关闭当前播放资源");
                SceneManager.LoadSceneAsync("Boot");
            }
        }


    }


    /// <summary>
    /// Used after a disconnect or receive error: closes that client and waits for the next one.
    /// </summary>
    private void RestartAccept(Socket client)
    {
        CloseClientSocket(client);
        StartAccept();
    }

    private void CloseClientSocket(Socket client)
    {
        Logger.Log("---------------Socket Exit!------------------");
        // Shuts down both directions before closing; a null socket, as when no client has
        // connected, is skipped.
        if (client != null)
        {
            client.Shutdown(SocketShutdown.Both);
            client.Close();
            client = null;
        }
    }

}
