// Stand-in for the game's servers: answers each request with the data folder's reply for its code.
// Framing: one JSON object per line, UTF-8, ended by '\n', both ways. A request with "code": N is
// answered by DATA_DIR/N.json: an object is the reply each time; an array gives one item per
// request, the last one repeating. The reply gets "code": N if it lacks it. Without such a file
// the reply is {"code":N,"sc":-2}. Holds no game rule.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer
{
    // The status of a reply to a code the data folder has no reply for (or a request not read).
    public const int NO_DATA_STATUS = -2;

    static readonly JsonSerializerOptions WRITE = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    readonly object lock_ = new object();
    readonly Dictionary<int, int> served_ = new Dictionary<int, int>();
    readonly List<TcpClient> clients_ = new List<TcpClient>();
    TcpListener listener_;
    int port_;

    // Port 0 takes a free port: Port tells which, once started.
    public GameServer(int port, string dataDir)
    {
        port_ = port;
        DataDir = Path.GetFullPath(dataDir);
    }

    public string DataDir { get; }

    public int Port
    {
        get { return port_; }
    }

    public void Start()
    {
        listener_ = new TcpListener(IPAddress.Loopback, port_);
        listener_.Start();
        port_ = ((IPEndPoint)listener_.LocalEndpoint).Port;
        Thread thread = new Thread(Accept);
        thread.IsBackground = true;
        thread.Start();
    }

    public void Stop()
    {
        lock (lock_)
        {
            if (listener_ != null)
            {
                listener_.Stop();
                listener_ = null;
            }
            foreach (TcpClient client in clients_)
            {
                client.Close();
            }
            clients_.Clear();
        }
    }

    void Accept()
    {
        TcpListener listener = listener_;
        while (true)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (Exception)
            {
                return;
            }
            lock (lock_)
            {
                clients_.Add(client);
            }
            Thread thread = new Thread(() => Serve(client));
            thread.IsBackground = true;
            thread.Start();
        }
    }

    void Serve(TcpClient client)
    {
        try
        {
            NetworkStream stream = client.GetStream();
            StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                Console.WriteLine("-> " + line);
                string reply = Answer(line);
                Console.WriteLine("<- " + reply);
                byte[] data = Encoding.UTF8.GetBytes(reply + "\n");
                stream.Write(data, 0, data.Length);
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            lock (lock_)
            {
                clients_.Remove(client);
            }
            client.Close();
        }
    }

    // The reply line to one request line.
    public string Answer(string line)
    {
        int code;
        try
        {
            JsonObject request = JsonNode.Parse(line) as JsonObject;
            if (request == null || !request.ContainsKey("code"))
            {
                return Error(null);
            }
            code = request["code"].GetValue<int>();
        }
        catch (Exception)
        {
            return Error(null);
        }

        string path = Path.Combine(DataDir, code + ".json");
        if (!File.Exists(path))
        {
            return Error(code);
        }
        JsonNode data;
        try
        {
            data = JsonNode.Parse(File.ReadAllText(path));
        }
        catch (Exception e)
        {
            Console.WriteLine("!! " + path + ": " + e.Message);
            return Error(code);
        }

        JsonNode item = data;
        if (data is JsonArray items)
        {
            if (items.Count == 0)
            {
                return Error(code);
            }
            int index;
            lock (lock_)
            {
                served_.TryGetValue(code, out index);
                served_[code] = index + 1;
            }
            item = items[Math.Min(index, items.Count - 1)];
        }
        JsonObject reply = item as JsonObject;
        if (reply == null)
        {
            Console.WriteLine("!! " + path + ": a reply must be a JSON object");
            return Error(code);
        }
        reply = (JsonObject)reply.DeepClone();
        if (!reply.ContainsKey("code"))
        {
            reply.Insert(0, "code", code);
        }
        return reply.ToJsonString(WRITE);
    }

    static string Error(int? code)
    {
        JsonObject reply = new JsonObject();
        if (code.HasValue)
        {
            reply["code"] = code.Value;
        }
        reply["sc"] = NO_DATA_STATUS;
        return reply.ToJsonString(WRITE);
    }
}
