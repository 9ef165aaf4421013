using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    // another player's device beside the game under test: only the game's protocol on its own connection
    // (the game's client is one a process), logging in, creating its character and keeping what it hears
    public class SocketPlayer : IDisposable
    {
        private TcpClient _client;
        private NetworkStream _stream;
        private Protocol _protocol = new Protocol();
        private List<Message> _heard = new List<Message>();

        public long PlayerId { get; private set; }

        /// <summary>Logs in with a new account on the server and creates the character; returns once the game started.</summary>
        public static SocketPlayer Enter(GameServer server, int serverId, string account, string playerName)
        {
            SocketPlayer player = new SocketPlayer();
            player._client = new TcpClient(server.Host, server.SocketPort);
            player._stream = player._client.GetStream();
            new Thread(player.Listen) { IsBackground = true }.Start();
            player.Send(new ReqLoginMessage { ServerId = serverId, Name = account, Password = "secret" });
            player.Send(new ReqCreatePlayerMessage { Name = playerName });
            ResPlayerBaseInfoMessage baseInfo = player.WaitFor<ResPlayerBaseInfoMessage>(m => true);
            player.PlayerId = baseInfo.PlayerBaseInfo.PlayerId;
            player.WaitFor<ResGameStartMessage>(m => true);
            return player;
        }

        public void Send(Message message)
        {
            byte[] frame = NetworkTests.Frame(message);
            _stream.Write(frame, 0, frame.Length);
        }

        /// <summary>The first message of that kind heard that matches, waiting up to 5 s for it.</summary>
        public T WaitFor<T>(Func<T, bool> match) where T : Message
        {
            T found = null;
            Assert.True(SpinWait.SpinUntil(() => (found = Heard(match)) != null, 5000), "not heard: " + typeof(T).Name);
            return found;
        }

        public T Heard<T>(Func<T, bool> match) where T : Message
        {
            lock (_heard)
            {
                return (T)_heard.Find(m => m is T && match((T)m));
            }
        }

        private void Listen()
        {
            try
            {
                while (true)
                {
                    int length = SerializeUtils.ReadInt(new MemoryStream(Read(4)));
                    MemoryStream body = new MemoryStream(Read(length));
                    Message message = _protocol.CreateMessage(SerializeUtils.ReadInt(body));
                    SerializeUtils.ReadInt(body); // the request it answers
                    message.Deserialize(body);
                    lock (_heard)
                    {
                        _heard.Add(message);
                    }
                }
            }
            catch (Exception)
            {
                // the connection closed
            }
        }

        private byte[] Read(int count)
        {
            byte[] bytes = new byte[count];
            for (int offset = 0; offset < count;)
            {
                int read = _stream.Read(bytes, offset, count - offset);
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }
                offset += read;
            }
            return bytes;
        }

        public void Dispose()
        {
            _client.Close();
        }
    }
}
