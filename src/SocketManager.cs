using UnityEngine;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MiniJson;

// The client of the game's servers. A request is one JSON object on one line (UTF-8, ended by
// '\n'): the command's fields, "code", and, unless left out, "gpId", "mac" and "sign". The reply
// is one such line; its "sc" (0 is success) picks the callback. Each address has one connection,
// which carries one request at a time, in the order sent; the socket work runs on worker
// threads, and the callbacks run here, in Update.
public class SocketManager : MonoBehaviour
{
	// The status of a reply that never came: no connection, a broken one, or no reply in time.
	public const int NET_ERROR_STATUS = -1;
	private const string NET_ERROR_KEY = "net_unknow_error";
	private const string MSGS_KEY = "msgs";

	private static SocketManager instance_;

	private Dictionary<string, Connection> connections_ = new Dictionary<string, Connection>();
	private ConcurrentQueue<Result> results_ = new ConcurrentQueue<Result>();
	private string host_;
	private int port_;
	private bool isBackground_;
	private int blockCount_;
	private bool isMaskShown_;

	private class Request
	{
		public SocketNetCommand command_;
		public string line_;
		public float sendTime_;
		public bool isDone_;
	}

	private class Result
	{
		public Connection connection_;
		public Request request_;
		public string reply_;
	}

	private class Connection
	{
		public string host_;
		public int port_;
		public Queue<Request> requests_ = new Queue<Request>();
		public Request current_;
		public TcpClient client_;
		public StreamReader reader_;
	}

	public static SocketManager GetInstance()
	{
		if (instance_ == null)
		{
			GameObject go = new GameObject("SocketManager");
			DontDestroyOnLoad(go);
			instance_ = go.AddComponent<SocketManager>();
		}
		return instance_;
	}

	public void Init()
	{
		host_ = null;
		port_ = 0;
		isBackground_ = false;
	}

	// The game server's address, used instead of the current area server's.
	public void SetIPAddress(string host, int port)
	{
		host_ = host;
		port_ = port;
	}

	public void Send(SocketNetCommand command)
	{
		Request request = new Request();
		request.command_ = command;
		request.line_ = BuildRequest(command);
		if (command.IsBlock())
		{
			AddBlock();
		}

		string host = command.GetHost();
		int port = command.GetPort();
		if (string.IsNullOrEmpty(host))
		{
			host = host_;
		}
		if (port <= 0)
		{
			port = port_;
		}
		if (string.IsNullOrEmpty(host) || port <= 0)
		{
			AreaServerInfo server = SessionManager.GetInstance().GetCurrentServer();
			if (server != null)
			{
				host = string.IsNullOrEmpty(host) ? server.GetHost() : host;
				port = port <= 0 ? server.GetPort() : port;
			}
		}
		if (string.IsNullOrEmpty(host) || port <= 0)
		{
			Debug.LogError("[SocketManager] no server address for request " + command.GetCommandCode());
			Post(null, request, null);
			return;
		}

		string key = host + ":" + port;
		Connection connection;
		if (!connections_.TryGetValue(key, out connection))
		{
			connection = new Connection();
			connection.host_ = host;
			connection.port_ = port;
			connections_[key] = connection;
		}
		connection.requests_.Enqueue(request);
		SendNext(connection);
	}

	// Drops every request not yet answered; none of their callbacks is called.
	public void ClearAllTasks()
	{
		foreach (Connection connection in connections_.Values)
		{
			foreach (Request request in connection.requests_)
			{
				request.isDone_ = true;
			}
			connection.requests_.Clear();
			if (connection.current_ != null)
			{
				connection.current_.isDone_ = true;
				SetCurrent(connection, null);
				// The reply may still come: a new request must not read it.
				Close(connection);
			}
		}
		Result result;
		while (results_.TryDequeue(out result))
		{
		}
		blockCount_ = 0;
		HideMask();
	}

	// The connections close (a request waiting for its reply fails); requests sent meanwhile wait
	// for the return.
	public void OnEnterBackground()
	{
		isBackground_ = true;
		foreach (Connection connection in connections_.Values)
		{
			Close(connection);
		}
	}

	public void OnRecoveryFromBackground()
	{
		isBackground_ = false;
		foreach (Connection connection in connections_.Values)
		{
			SendNext(connection);
		}
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		foreach (Connection connection in connections_.Values)
		{
			Request current = connection.current_;
			if (current != null && !current.isDone_ && now - current.sendTime_ > SystemConstant.LIMIT_TIMEOUT)
			{
				Debug.LogWarning("[SocketManager] no reply in time to request " + current.command_.GetCommandCode());
				// A late reply must not answer the next request: it goes with this connection.
				Close(connection);
				Post(connection, current, null);
			}
		}

		Result result;
		while (results_.TryDequeue(out result))
		{
			Finish(result);
		}

		foreach (Connection connection in connections_.Values)
		{
			SendNext(connection);
		}
	}

	void OnDestroy()
	{
		foreach (Connection connection in connections_.Values)
		{
			Close(connection);
		}
	}

	// The request's text. With UseSign, "sign" is the MD5 of the request's JSON text as written
	// without it (keys in the order added: code, the fields, gpId, mac) followed by
	// SystemConstant.CRYPT_SIGN.
	private string BuildRequest(SocketNetCommand command)
	{
		JsonValue request = JsonValue.Object();
		request.Add("code", (int)command.GetCommandCode());
		JsonValue fields = command.GetFields();
		foreach (string key in fields.GetKeys())
		{
			request.Add(key, fields.Get(key));
		}
		if (command.IsAddGID() && request.Get("gpId").IsNull())
		{
			request.Add("gpId", PlayerInfo.GetInstance().GetUserId());
		}
		if (command.IsAddMac())
		{
			request.Add("mac", GetMac());
		}
		if (command.IsUseSign())
		{
			string text = JsonUtility.ToString(request);
			request.Add(SystemConstant.CRYPT_SIGN_NAME, Md5Sum.Encode(text + SystemConstant.CRYPT_SIGN));
		}
		return JsonUtility.ToString(request);
	}

	// The device's id: this machine's name.
	private static string GetMac()
	{
		return Environment.MachineName;
	}

	private void SendNext(Connection connection)
	{
		if (isBackground_ || connection.current_ != null || connection.requests_.Count == 0)
		{
			return;
		}
		Request request = connection.requests_.Dequeue();
		SetCurrent(connection, request);
		request.sendTime_ = Time.realtimeSinceStartup;
		ThreadPool.QueueUserWorkItem(delegate(object state) { Exchange(connection, request); });
	}

	// On a worker thread: connects if needed, writes the request and reads its reply.
	private void Exchange(Connection connection, Request request)
	{
		string reply = null;
		try
		{
			TcpClient client;
			StreamReader reader;
			bool isNew = false;
			lock (connection)
			{
				// Dropped or given up before this worker ran: it must not touch the connection.
				if (connection.current_ != request)
				{
					return;
				}
				if (connection.client_ == null)
				{
					connection.client_ = new TcpClient();
					isNew = true;
				}
				client = connection.client_;
				reader = connection.reader_;
			}
			if (isNew)
			{
				client.Connect(connection.host_, connection.port_);
				reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
				lock (connection)
				{
					if (connection.client_ != client)
					{
						throw new IOException("connection closed");
					}
					connection.reader_ = reader;
				}
			}
			if (reader == null)
			{
				throw new IOException("connection closed");
			}
			byte[] data = Encoding.UTF8.GetBytes(request.line_ + "\n");
			client.GetStream().Write(data, 0, data.Length);
			reply = reader.ReadLine();
		}
		catch (Exception e)
		{
			Debug.LogWarning("[SocketManager] " + connection.host_ + ":" + connection.port_ + " " + e.Message);
		}
		Post(connection, request, reply);
	}

	private void Post(Connection connection, Request request, string reply)
	{
		Result result = new Result();
		result.connection_ = connection;
		result.request_ = request;
		result.reply_ = reply;
		results_.Enqueue(result);
	}

	// The current request is read by its worker too.
	private static void SetCurrent(Connection connection, Request request)
	{
		lock (connection)
		{
			connection.current_ = request;
		}
	}

	private void Close(Connection connection)
	{
		lock (connection)
		{
			if (connection.client_ != null)
			{
				connection.client_.Close();
			}
			connection.client_ = null;
			connection.reader_ = null;
		}
	}

	private void Finish(Result result)
	{
		Request request = result.request_;
		if (request.isDone_)
		{
			return;
		}
		request.isDone_ = true;
		Connection connection = result.connection_;
		if (connection != null && connection.current_ == request)
		{
			SetCurrent(connection, null);
		}

		JsonValue reply = result.reply_ == null ? JsonNull.GetInstance() : JsonUtility.ToObject(result.reply_);
		if (!reply.IsObject())
		{
			// No reply, or not one to read: the connection is given up, the next request opens
			// a new one.
			if (connection != null)
			{
				Close(connection);
			}
			reply = JsonValue.Object();
			reply.Add("code", (int)request.command_.GetCommandCode());
			reply.Add("sc", NET_ERROR_STATUS);
		}

		// The server's messages (tips, horn lines, dialogs) ride on any reply.
		if (!reply.Get(MSGS_KEY).IsNull())
		{
			MessageManager.GetInstance().AddMsgs(reply.Get(MSGS_KEY));
		}

		SocketNetCommand command = request.command_;
		if (command.IsBlock())
		{
			RemoveBlock();
		}
		if (command.IsDestroy())
		{
			return;
		}
		int statusCode = NetUtility.GetStatusCode(reply);
		if (statusCode == 0)
		{
			Call(command.GetSuccessCallback(), reply);
			return;
		}
		Call(command.GetFailCallback(), reply);
		if (command.IsDoGlobalHandle())
		{
			try
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText(NET_ERROR_KEY));
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	private static void Call(CallbackFun callback, JsonValue reply)
	{
		if (callback == null)
		{
			return;
		}
		try
		{
			callback.Call(reply);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	private void AddBlock()
	{
		++blockCount_;
		if (blockCount_ == 1 && UIManager.HasInstance() && !IsMaskOpen())
		{
			UIManager.GetInstance().ShowMaskLayer();
			isMaskShown_ = true;
		}
	}

	private void RemoveBlock()
	{
		if (blockCount_ > 0)
		{
			--blockCount_;
		}
		if (blockCount_ == 0)
		{
			HideMask();
		}
	}

	// Hides the mask only if a request showed it; one a panel showed stays.
	private void HideMask()
	{
		if (isMaskShown_ && UIManager.HasInstance())
		{
			UIManager.GetInstance().HideMaskLayer();
		}
		isMaskShown_ = false;
	}

	// Before UIManager has made its mask layer (its first frames), there is none to be open.
	private static bool IsMaskOpen()
	{
		try
		{
			return UIManager.GetInstance().IsOpenMaskLayer();
		}
		catch (NullReferenceException)
		{
			return false;
		}
	}
}
