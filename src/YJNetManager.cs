using System;
using System.Net.Sockets;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class YJNetManager : YJManager {

	#region Fields
	public const int RPC_HEADER_LENGTH = 4;
	private Socket clientSocket;
	private byte[] readBuffer = new byte[2048];
	private byte[] readData = new byte[0];
	private byte[] writeBuffer = new byte[0];

	private YJNetError errorCode = YJNetError.None;

	private YJRpcHandler rpcHandler;

	#endregion

	#region Instance

	public static YJNetManager Instance { get; private set; }
	/// <summary>
	/// Gets the error code.
	/// </summary>
	/// <returns>The error code.</returns>
	public YJNetError GetErrorCode()
	{
		return errorCode;
	}
	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init()
	{
		readData = new byte[0];
		writeBuffer = new byte[0];
		clientSocket = null;
		errorCode = YJNetError.None;
		rpcHandler = null;
	}
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();
		Instance = this;
		// Resets all buffers and state so a reused instance starts with no socket and no error.
		Init ();
	}
	/// <summary>
	/// Clear this instance.
	/// </summary>
	public override void Clear()
	{
		try{
			// The socket may be null or already closed, so any failure on close is ignored.
			clientSocket.Close ();
		}catch{
		}
		Init ();
		base.Clear ();
	}

	#endregion
	#region Unity Life Circle Methods
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		DealTcp ();
	}

	/// <summary>
	/// Sets the error.
	/// </summary>
	/// <param name="errorCode">Error code.</param>
	/// <param name="errObj">Err object.</param>
	private void SetError(YJNetError errorCode, object errObj)
	{
		this.errorCode = errorCode;
		if (errObj != null) {
			Debug.LogError (errObj);
		}
		if (rpcHandler == null) {
			return;
		}
		rpcHandler.OnNetError (errorCode);
	}

	/// <summary>
	/// Deals the tcp.
	/// </summary>
	private void DealTcp()
	{
		// ConnectError is set from the async connect callback off the main thread; it is reported
		// here on the main thread, then moved to Stopped so it is reported only once.
		if (errorCode == YJNetError.ConnectError) {
			SetError (errorCode, "连接服务器失败");
			errorCode = YJNetError.Stopped;
			return;
		}
		if (errorCode != YJNetError.None) {
			return;
		}
		// Nothing is done while the connection is still pending.
		if (clientSocket == null || !clientSocket.Connected) {
			return;
		}

		//异常
		if (clientSocket.Poll (0, SelectMode.SelectError)) {
			SetError (YJNetError.SocketSelectError, "网络错误，可能已与服务器断开连接");
			return;
		}

		//可读
		if (clientSocket.Poll (0, SelectMode.SelectRead)) {
			try {
				int l = clientSocket.Receive (readBuffer);
				// A zero-byte receive after a readable poll means the server closed the
				// connection.
				if (l <= 0) {
					SetError (YJNetError.SocketReadError, "bad recv size");
					return;
				}
				byte[] temp = new byte[l];
				Array.Copy (readBuffer, temp, l);
				// New bytes are appended to any incomplete message left from earlier reads.
				byte[] all = new byte[readData.Length + l];
				readData.CopyTo (all, 0);
				temp.CopyTo (all, readData.Length);
				readData = all;

				DealRpcClient ();
			} catch (SocketException e) {
				SetError (YJNetError.SocketReadError, "read exception:" + e);
			} catch (Exception e) {
				SetError (YJNetError.SocketReadError, "bad read:" + e);
			}
		}


		//可写
		if (!clientSocket.Poll (0, SelectMode.SelectWrite)) {
			return;
		}

		int size = writeBuffer.Length;
		if (size > 0) {
			try {
				int writeLen = clientSocket.Send (writeBuffer);
				// Send may write only part of the buffer; the unsent tail is kept and retried on
				// the next Update.
				size -= writeLen;
				if (size > 0) {
					byte[] others = new byte[size];
					Array.Copy (writeBuffer, writeLen, others, 0, size);
					writeBuffer = others;
				} else if (size == 0) {
					writeBuffer = new byte[0];
				} else {
					SetError (YJNetError.SocketWriteError, "bad write size:" + size);
				}
			} catch (SocketException e) {
				// These socket error codes are ignored so the write is simply retried next frame
				// with the buffer unchanged.
				if ((int)e.SocketErrorCode == 10035 || (int)e.SocketErrorCode == 997 || (int)e.SocketErrorCode == 10055) {
				} else {
					SetError (YJNetError.SocketWriteError, "write exception:" + e);
				}
			} catch (Exception e) {
				SetError (YJNetError.UnknownError, "unknown write exception:" + e);
			}
		}

	}
	#endregion
	#region Util Methods

	/// <summary>
	/// read
	/// </summary>
	private void DealRpcClient()
	{
		while (true) {
			// Each message is a 4-byte length header followed by that many body bytes; for
			// example, a header of 10 needs 14 bytes buffered.
			if (readData.Length < RPC_HEADER_LENGTH) {
				break;
			}

			//取长度
			byte[] lenData = new byte[RPC_HEADER_LENGTH];
			Array.Copy (readData, lenData, RPC_HEADER_LENGTH);
			int bodyLength = YJStringHelper.BytesToInt (lenData);
            // A body length of zero or less stops parsing, and those bytes stay in readData.
            if (bodyLength <= 0 || readData.Length < bodyLength + RPC_HEADER_LENGTH) {
				break;
			}

			//取包体数据
			byte[] bodyData = new byte[bodyLength];
			Array.Copy (readData, RPC_HEADER_LENGTH, bodyData, 0, bodyLength);

			//截取剩余的数据放入readData
			int bodyleft = readData.Length - RPC_HEADER_LENGTH - bodyLength;
			if (bodyleft > 0) {
				byte[] left = new byte[bodyleft];
				Array.Copy (readData, (RPC_HEADER_LENGTH + bodyLength), left, 0, bodyleft);
				readData = left;
			} else {
				readData = new byte[0];
			}
			try{
				// Handler exceptions are logged and do not stop the remaining buffered messages
				// from being parsed.
				rpcHandler.OnCall (bodyData);
			} catch (Exception e) {
				UnityEngine.Debug.LogError ("rpc exception:" + e);
			}
		}
	}

	/// <summary>
	/// Raises the connect event.
	/// </summary>
	/// <param name="ar">Ar.</param>
	private void OnConnect(IAsyncResult ar)
	{
		try {
			Socket client = (Socket)ar.AsyncState;
			client.EndConnect (ar);
		} catch (Exception) {
			// A socket that Clear closed while it was connecting fails here too; only the
			// current one reports.
			if (ar.AsyncState == clientSocket) {
				errorCode = YJNetError.ConnectError;
			}
		}
	}

	/// <summary>
	/// Sends the http.
	/// </summary>
	/// <returns>The http.</returns>
	/// <param name="url">URL.</param>
	/// <param name="content">Content.</param>
	/// <param name="headers">Headers.</param>
	/// <param name="callback">Callback.</param>
	/// <param name="args">Arguments.</param>
	private IEnumerator sendHttp(string url, byte[] content, Dictionary<string, string> headers, Action<WWW, object> callback, object args)
	{
		WWW www = new WWW (url, content, headers);
		yield return www;
		if (callback == null) {
			yield break;
		}
		try {
			callback (www, args);
		} catch (Exception e) {
			Debug.LogError ("http callback error:" + e);
		}
	}
	/// <summary>
	/// Sends the http.
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="headers">Headers.</param>
	/// <param name="form">Form.</param>
	/// <param name="callback">Callback.</param>
	/// <param name="args">Arguments.</param>
	public void SendHttp(string url, Dictionary<string, string> headers, WWWForm form, Action<WWW, object> callback, object args)
	{
		byte[] content = null;
		// An empty form sends no body.
		if (form != null && form.data.Length > 0) {
			content = form.data;
		}
		if (headers == null) {
			headers = new Dictionary<string, string> ();
		}
		StartCoroutine (sendHttp (url, content, headers, callback, args));
	}

	/// <summary>
	/// Sends the tcp.
	/// </summary>
	/// <param name="tcpData">Tcp data.</param>
	public void SendTcp(byte[] tcpData)
	{
		// Once any error is set, sends are refused until Clear resets the state.
		if (errorCode != YJNetError.None) {
			Debug.LogError ("can not send tcp in error state:" + errorCode);
			return;
		}
		if (clientSocket == null) {
			return;
		}
		if (!clientSocket.Connected) {
			SetError (YJNetError.UnknownError, "网络异常，您已经掉线，请检查您的网络环境");
			return;
		}
		int start = writeBuffer.Length;
		byte[] allArray = new byte[tcpData.Length + start];
		writeBuffer.CopyTo (allArray, 0);
		tcpData.CopyTo (allArray, start);
		// Data is only queued here; it is written from Update when the socket is writable.
		writeBuffer = allArray;
	}

	/// <summary>
	/// Inits the tcp client.
	/// </summary>
	/// <param name="ip">Ip.</param>
	/// <param name="port">Port.</param>
	/// <param name="rpcHandler">Rpc handler.</param>
	public void InitTcpClient(string ip, int port, YJRpcHandler rpcHandler)
	{
		// Only one connection is allowed per instance; call Clear before connecting again.
		if (clientSocket != null) {
			SetError (YJNetError.UnknownError, "reinit tcp when initing");
			return;
		}
		this.rpcHandler = rpcHandler;

		clientSocket = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		clientSocket.BeginConnect (ip, port, new AsyncCallback (OnConnect), clientSocket);
	}

	/// <summary>
	/// Determines whether this instance has connected.
	/// </summary>
	/// <returns><c>true</c> if this instance has connected; otherwise, <c>false</c>.</returns>
	public bool HasConnected()
	{
		return clientSocket != null && clientSocket.Connected;
	}

	#endregion
}
