// Stand-in for the login server's file host and the game's download host: answers GET .../<file> (any
// query) with the file that its caller gives for that name (ServerList.txt, announcement.txt, link_url.txt);
// and for the update's hosts, from the folder it is given (UpdateFolder): .../update/getChannelCache
// (the game version interface) with the folder's GameVersion.txt as its data, .../update/<file> with the
// folder's file; anything else with 404. One request a connection (Connection: close).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServerHttp
{
    private TcpListener _listener;
    private Func<string, string> _getFile;

    public const string UpdatePath = "/update/";
    public const string GameVersionFile = "GameVersion.txt";

    /// <summary>The folder the update's files are served from; null: none served.</summary>
    public string UpdateFolder { get; set; }

    /// <summary>getFile gives a file's content by its name, null when there is no such file (or no getFile: none).</summary>
    public GameServerHttp(IPAddress address, int port, Func<string, string> getFile)
    {
        _getFile = getFile;
        _listener = new TcpListener(address, port);
        _listener.Start();
    }

    public int Port
    {
        get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
    }

    public void Start()
    {
        Thread thread = new Thread(AcceptLoop);
        thread.IsBackground = true;
        thread.Name = "GameServerHttp";
        thread.Start();
    }

    public void Stop()
    {
        _listener.Stop();
    }

    private void AcceptLoop()
    {
        try
        {
            while (true)
            {
                TcpClient client = _listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Answer(client));
            }
        }
        catch (SocketException)
        {
            // stopped
        }
        catch (ObjectDisposedException)
        {
        }
    }

    private void Answer(TcpClient client)
    {
        try
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                string head = ReadHead(stream);
                int lineEnd = head.IndexOf("\r\n", StringComparison.Ordinal);
                string requestLine = lineEnd >= 0 ? head.Substring(0, lineEnd) : head;
                ReadBody(stream, head);
                string[] parts = requestLine.Split(' ');
                string path = parts.Length > 1 ? parts[1] : string.Empty;
                int query = path.IndexOf('?');
                if (query >= 0)
                {
                    path = path.Substring(0, query);
                }

                string content = parts[0] == "GET" && _getFile != null ? _getFile(path.Substring(path.LastIndexOf('/') + 1)) : null;
                if (content != null)
                {
                    Write(stream, "200 OK", content);
                }
                else if (path.StartsWith(UpdatePath, StringComparison.Ordinal) && AnswerUpdate(stream, path.Substring(UpdatePath.Length)))
                {
                }
                else
                {
                    Console.WriteLine("[GameServer] http: no file for {0}", requestLine);
                    Write(stream, "404 Not Found", string.Empty);
                }
            }
        }
        catch (IOException)
        {
            // the client went away
        }
    }

    // the game version (the interface's JSON, its data the version file) or a file of the update folder; false when there is none
    private bool AnswerUpdate(NetworkStream stream, string name)
    {
        string folder = UpdateFolder;
        if (folder == null || name.Contains(".."))
        {
            return false;
        }
        if (name == LhslGameUpdateConfig.GAME_VERSION_INTERFACE)
        {
            string versionFile = Path.Combine(folder, GameVersionFile);
            if (!File.Exists(versionFile))
            {
                return false;
            }
            Write(stream, "200 OK", Newtonsoft.Json.JsonConvert.SerializeObject(new { code = 0, data = File.ReadAllText(versionFile) }));
            return true;
        }
        string file = Path.Combine(folder, name);
        if (!File.Exists(file))
        {
            return false;
        }
        Write(stream, "200 OK", File.ReadAllBytes(file));
        return true;
    }

    // reads the request's body (Content-Length bytes), so that the connection closes cleanly
    private static void ReadBody(NetworkStream stream, string head)
    {
        const string lengthHeader = "\r\nContent-Length:";
        int at = head.IndexOf(lengthHeader, StringComparison.OrdinalIgnoreCase);
        if (at < 0)
        {
            return;
        }
        int end = head.IndexOf("\r\n", at + 2, StringComparison.Ordinal);
        int length = int.Parse(head.Substring(at + lengthHeader.Length, end - at - lengthHeader.Length).Trim());
        for (int i = 0; i < length && stream.ReadByte() >= 0; i++)
        {
        }
    }

    // reads the request's head (up to the blank line)
    private static string ReadHead(NetworkStream stream)
    {
        StringBuilder head = new StringBuilder();
        while (head.Length < 8192)
        {
            int b = stream.ReadByte();
            if (b < 0)
            {
                break;
            }
            head.Append((char)b);
            if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n")
            {
                break;
            }
        }
        return head.ToString();
    }

    private static void Write(NetworkStream stream, string status, string content)
    {
        Write(stream, status, Encoding.UTF8.GetBytes(content));
    }

    private static void Write(NetworkStream stream, string status, byte[] body)
    {
        string head = string.Format("HTTP/1.1 {0}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n", status, body.Length);
        byte[] headBytes = Encoding.ASCII.GetBytes(head);
        stream.Write(headBytes, 0, headBytes.Length);
        stream.Write(body, 0, body.Length);
        stream.Flush();
    }
}
