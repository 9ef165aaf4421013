// Stand-in for the game server's socket: accepts the game's TCP connections and gives each one a session
// (GameServerConnection) on its own thread.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class GameServerSocket
{
    private TcpListener _listener;
    private GameServerState _state;
    private Protocol _protocol = new Protocol(); // the game's messages by id; only read after it is made
    private List<GameServerConnection> _connections = new List<GameServerConnection>();

    public GameServerSocket(IPAddress address, int port)
    {
        _listener = new TcpListener(address, port);
        _listener.Start();
    }

    public int Port
    {
        get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
    }

    public void Start(GameServerState state)
    {
        _state = state;
        Thread thread = new Thread(AcceptLoop);
        thread.IsBackground = true;
        thread.Name = "GameServerSocket";
        thread.Start();
    }

    public void Stop()
    {
        _listener.Stop();
        lock (_connections)
        {
            foreach (GameServerConnection connection in _connections)
            {
                connection.Close();
            }
            _connections.Clear();
        }
    }

    private void AcceptLoop()
    {
        try
        {
            while (true)
            {
                TcpClient client = _listener.AcceptTcpClient();
                client.NoDelay = true;
                GameServerConnection connection = new GameServerConnection(client, _protocol, _state);
                lock (_connections)
                {
                    _connections.Add(connection);
                }
                Thread thread = new Thread(() =>
                {
                    connection.Run();
                    lock (_connections)
                    {
                        _connections.Remove(connection);
                    }
                });
                thread.IsBackground = true;
                thread.Name = "GameServerConnection";
                thread.Start();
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
}
