// Stand-in for the login server's file host and the game's download host: answers GET .../<file> (any
// query) with the file that its caller gives for that name (ServerList.txt, announcement.txt, link_url.txt),
// anything else with 404. One request a connection (Connection: close).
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

    /// <summary>getFile gives a file's content by its name, null when there is no such file.</summary>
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
                string requestLine = ReadHead(stream);
                string[] parts = requestLine.Split(' ');
                string path = parts.Length > 1 ? parts[1] : string.Empty;
                int query = path.IndexOf('?');
                if (query >= 0)
                {
                    path = path.Substring(0, query);
                }

                string content = parts[0] == "GET" ? _getFile(path.Substring(path.LastIndexOf('/') + 1)) : null;
                if (content != null)
                {
                    Write(stream, "200 OK", content);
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

    // reads the request's head (up to the blank line) and gives its first line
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
        string text = head.ToString();
        int end = text.IndexOf("\r\n", StringComparison.Ordinal);
        return end >= 0 ? text.Substring(0, end) : text;
    }

    private static void Write(NetworkStream stream, string status, string content)
    {
        byte[] body = Encoding.UTF8.GetBytes(content);
        string head = string.Format("HTTP/1.1 {0}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n", status, body.Length);
        byte[] headBytes = Encoding.ASCII.GetBytes(head);
        stream.Write(headBytes, 0, headBytes.Length);
        stream.Write(body, 0, body.Length);
        stream.Flush();
    }
}
