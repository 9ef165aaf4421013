using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // the stand-in game server (stubs/GameServer): the server list over HTTP and the login on the game's socket,
    // driven with the game's own UnityNetWork on the frame loop
    public class GameServerLoginTests
    {
        static void RunFramesUntil(System.Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
            {
                PlayerLoop.Update();
                Thread.Sleep(10);
            }
        }

        // the game's connection to the server, with every login reply it raises kept in order
        sealed class Client : System.IDisposable
        {
            public readonly List<Message> received = new List<Message>();
            readonly UnityNetWork _net = UnityNetWork.Instance;
            readonly MessageEvent.MessageDelegate _onMessage;

            public Client(GameServer server)
            {
                _onMessage = m => received.Add(m);
                _net.StopNetWork();
                _net.IPAddress = server.Host;
                _net.Port = server.SocketPort;
                _net.Protocol.OnResLoginResultMessage += _onMessage;
                _net.Protocol.OnResCreatePlayerResultMessage += _onMessage;
                _net.Protocol.OnResPlayerSyncMessage += _onMessage;
                _net.Protocol.OnResGameStartMessage += _onMessage;
                _net.Protocol.OnResServerInfoMessage += _onMessage;
                _net.StartNetWork();
                RunFramesUntil(() => _net.CurNetState == NetState.Connected);
                Assert.Equal(NetState.Connected, _net.CurNetState);
            }

            public List<Message> Send(Message request, int replyCount)
            {
                received.Clear();
                _net.SendMessage(request);
                RunFramesUntil(() => received.Count >= replyCount);
                Assert.Equal(replyCount, received.Count);
                return new List<Message>(received);
            }

            public List<Message> Login(int serverId, string name, string password, int replyCount)
            {
                ReqLoginMessage login = new ReqLoginMessage();
                login.ServerId = serverId;
                login.Name = name;
                login.Password = password;
                login.MsgCount = -1;
                return Send(login, replyCount);
            }

            public void Dispose()
            {
                _net.Protocol.OnResLoginResultMessage -= _onMessage;
                _net.Protocol.OnResCreatePlayerResultMessage -= _onMessage;
                _net.Protocol.OnResPlayerSyncMessage -= _onMessage;
                _net.Protocol.OnResGameStartMessage -= _onMessage;
                _net.Protocol.OnResServerInfoMessage -= _onMessage;
                _net.StopNetWork();
            }
        }

        static LoginResult Result(Message reply)
        {
            return (LoginResult)(Assert.IsType<ResLoginResultMessage>(reply).IsSuccess + 2); // as LoginManager reads it
        }

        [Fact]
        public void ServesTheServerListWithTheSocketItListensOn()
        {
            GameServer server = GameServer.Start("127.0.0.1", 0, 0);
            try
            {
                string text = new HttpClient().GetStringAsync(server.ServerListUrl + "ServerList.txt?1234").Result;
                ServerListInfo info = LitJson.JsonMapper.ToObject<ServerListInfo>(text);

                Assert.True(GameVersion1.Compare(info.version, "1.0.0") > 0); // a client of 1.0.0 is shown the normal groups
                ServerGroupInfo group = Assert.Single(info.serverGroupList);
                Assert.Equal((int)ServerGroupType.Recommend, group.type);
                Assert.Equal(2, group.serverList.Count);
                Assert.NotEqual(group.serverList[0].id, group.serverList[1].id);
                foreach (ServerInfo serverInfo in group.serverList)
                {
                    Assert.Equal("127.0.0.1", serverInfo.ip);
                    Assert.Equal(server.SocketPort, serverInfo.port);
                }
                Assert.NotEqual(server.HttpPort, server.SocketPort);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void NewAccountCreatesACharacterThenLogsInWithIt()
        {
            GameServer server = GameServer.Start("127.0.0.1", 0, 0);
            try
            {
                int serverId = server.ServerGroups[0].serverList[0].id;
                using (Client client = new Client(server))
                {
                    List<Message> replies = client.Login(serverId, "alice", "secret", 1);
                    Assert.Equal(LoginResult.GameServerLoginSuccess, Result(replies[0]));
                    ResLoginResultMessage login = (ResLoginResultMessage)replies[0];
                    Assert.Equal(0, login.HavePlayer);
                    Assert.Equal("alice", login.AccountName);
                    Assert.NotEqual(0, login.AccountId);

                    ResServerInfoMessage info = Assert.IsType<ResServerInfoMessage>(client.Send(new ReqServerInfoMessage(), 1)[0]);
                    Assert.True(info.ServerOpenTime > 0);

                    ReqCreatePlayerMessage create = new ReqCreatePlayerMessage();
                    create.Name = "Hero";
                    replies = client.Send(create, 3);
                    Assert.Equal((int)CreatePlayerResult.Success, Assert.IsType<ResCreatePlayerResultMessage>(replies[0]).ErrId);
                    PlayerSyncInfo player = Assert.Single(Assert.IsType<ResPlayerSyncMessage>(replies[1]).GetPlayerSyncInfo());
                    Assert.Equal("Hero", player.PlayerName);
                    Assert.Equal(1, player.PlayerLevel);
                    Assert.IsType<ResGameStartMessage>(replies[2]);
                }

                using (Client client = new Client(server))
                {
                    List<Message> replies = client.Login(serverId, "alice", "secret", 3);
                    Assert.Equal(LoginResult.GameServerLoginSuccess, Result(replies[0]));
                    Assert.Equal(1, ((ResLoginResultMessage)replies[0]).HavePlayer);
                    Assert.Equal("Hero", Assert.IsType<ResPlayerSyncMessage>(replies[1]).GetPlayerSyncInfo()[0].PlayerName);
                    Assert.IsType<ResGameStartMessage>(replies[2]);
                }
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void WrongPasswordFailsAndATakenNameIsRefused()
        {
            GameServer server = GameServer.Start("127.0.0.1", 0, 0);
            try
            {
                int serverId = server.ServerGroups[0].serverList[0].id;
                using (Client client = new Client(server))
                {
                    client.Login(serverId, "bob", "right", 1);
                    ReqCreatePlayerMessage create = new ReqCreatePlayerMessage();
                    create.Name = "Taken";
                    client.Send(create, 3);
                }

                using (Client client = new Client(server))
                {
                    List<Message> replies = client.Login(serverId, "bob", "wrong", 1);
                    Assert.Equal(LoginResult.AccountOrPasswordInvalid, Result(replies[0]));

                    replies = client.Login(serverId, "carol", "pw", 1);
                    Assert.Equal(0, ((ResLoginResultMessage)replies[0]).HavePlayer);
                    ReqCreatePlayerMessage create = new ReqCreatePlayerMessage();
                    create.Name = "Taken";
                    replies = client.Send(create, 1);
                    Assert.Equal((int)CreatePlayerResult.ExistName, Assert.IsType<ResCreatePlayerResultMessage>(replies[0]).ErrId);
                }
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
