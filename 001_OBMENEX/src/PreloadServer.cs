/*
 * Runs a local TCP listener that feeds preload and play commands to the Loader on the "Player"
 * object. Socket callbacks run off Unity's main thread, so each received chunk is copied into a
 * queue under a lock, and Update drains that queue and parses the chunks on the main thread. Awake
 * disables the component if Player or its Loader is missing. OnEnable binds and starts accepting.
 * When a client disconnects or errors, accepting starts again, so only one client is served at a
 * time. Each chunk read is treated as one whole message and is never joined with the next.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

using UnityEngine;

public class PreloadServer : MonoBehaviour {


	private Loader loader;
	private System.Threading.Thread serverThread;

	private Socket server;
	public int port = 12001;
	public string host = "127.0.0.1";
	/// <summary>
	/// Chunks are queued here by OnReceive and taken out by Update, with bufferlocker guarding both
	/// sides.
	/// </summary>
	private List<byte[]> lstRcvBuffer = new List<byte[]>();
	/// <summary>
	/// One buffer is reused for every read, so each read must be copied out before the next
	/// BeginReceive is posted.
	/// </summary>
	private byte[] buffer = new byte[2048];

	object bufferlocker = new object();

	private void Awake() {
		GameObject player = GameObject.Find("Player");
		if (player == null) {
			_Log.Error (this, "Can't find GameObject [Player]!!");
			enabled = false;
			return;
		}
		loader = player.GetComponent<Loader>();
		if (loader == null) {
			enabled = false;
			_Log.Error (this, "Can't find component[Loader] in [Player]!!");
			return;
		}
	}

	private void OnEnable() {
		IPAddress ipaddr = IPAddress.Parse (host);
		IPEndPoint point = new IPEndPoint (ipaddr, port);

		server = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

		server.Bind(point);
		// The next accept is posted only in CloseClientSocket, so a second client waits until the
		// current one closes.
		server.Listen(1);
		_Log.Info (this, "Start to Listen ip:{0}, port:{1}", host, port);
		StartAccept ();
	}

	private void OnDisable() {
		if (server != null) {
			server.Close ();
		}
	}

	private void StartAccept() {
		server.BeginAccept (OnAccept, server);
	}

	public void OnAccept(IAsyncResult ar) {
		Socket client = server.EndAccept(ar);
		_Log.Info(null, "……OnAccept……client:{0}", client.Handle.ToString());
		// start receieve data
		client.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(OnReceive), client);
	}

	private void OnReceive(IAsyncResult ar) {
		Socket client = ar.AsyncState as Socket;
		int count = 0;
		try {
			count = client.EndReceive(ar);
			if (count > 0) {
				byte[] data = new byte[count];
				// The copy is required because the next BeginReceive overwrites buffer.
				Array.Copy(buffer, 0, data, 0, count);
				lock(bufferlocker) {
					lstRcvBuffer.Add(data);
				}
			}
			else {
				// A count of zero means the peer closed the connection.
				_Log.Error(null, "Receive data byte count:{0}, will close socket!", count);
				CloseClientSocket(client);
				return;
			}
			client.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(OnReceive), client);
		}
		catch(SocketException socketException) {
			_Log.Error(null, socketException.StackTrace);
			CloseClientSocket(client);
		}
	}

	private void CloseClientSocket(Socket client) {
		if (client != null) {
			client.Shutdown (SocketShutdown.Both);
			client.Close ();
			client = null;
		}

		// This re-arms accept so that a new client can connect after the old one has closed.
		StartAccept ();
	}

	private void Update() {
		while (lstRcvBuffer.Count > 0) {
			byte[] data;
			lock(bufferlocker) {
				// Taking from the front keeps the commands in the order they arrived.
				data = lstRcvBuffer [0];
				lstRcvBuffer.RemoveAt (0);
			}
			ProcessData (data);
		
		}
	}
	private void ProcessData(byte[] data) {
		if (data.Length < 8) {
			return;
		}
		// The length counts the 8-byte header too. For example, a 13-byte chunk with length 13
		// yields a 5-byte UTF-8 file name from offset 8. Bytes past length are ignored.
		int length = BitConverter.ToInt32 (data, 0);
		if (length < 4) {
			return;
		}

		int cmd = BitConverter.ToInt32(data, 4);
		switch (cmd) {
		case 1:
			{
				// A message whose declared length is longer than the chunk read is dropped, not
				// waited for.
				if (length < 8 || length > data.Length) {
					break;
				}
				string file = Encoding.UTF8.GetString (data, 8, length - 8);
				_Log.Info (null, "Receive preload command, file:{0}", file);
				loader.LoadModel (file);
			}
			break;
		case 2:
			{
				if (length < 8 || length > data.Length) {
					break;
				}
				// Commands 2 and 4 keep the app running while unfocused, and command 3 turns that
				// off.
				Application.runInBackground = true;
				string file = Encoding.UTF8.GetString (data, 8, length - 8);
				_Log.Info (null, "Receive play command, file:{0}", file);
				loader.PlayModel (file);
			}
			break;
		case 3:
			{
				Application.runInBackground = false;
			}
			break;
		case 4:
			{
				Application.runInBackground = true;
			}
			break;
		default:
			break;
		}
	}

}
