/*
 * Checks message serialization, and checks UnityNetWork against a local TcpListener acting as the
 * server. Frame builds client-side or server-side frames, ReadExactly reads the client's frames on
 * the server socket, and RunFramesUntil steps the frame loop so queued socket results become
 * events. Connect points the shared singleton at the listener and waits for its connected event.
 * Each socket test then exchanges frames, checks the events, lock status and state, and stops the
 * network at the end because the singleton is shared.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // the game's socket layer: messages, frames (int length, int id, body; big-endian; the server's with the number of the
    // request answered after the id) and events on the frame loop
    public class NetworkTests
    {
        /// <summary>
        /// A negative answered builds a client frame whose length is body + 4; otherwise it builds
        /// a server frame with the answer number after the id and a length of body + 8, so an empty
        /// body answering request 1 has length 8.
        /// </summary>
        internal static byte[] Frame(Message message, int answered = -1)
        {
            MemoryStream body = new MemoryStream();
            message.Serialize(body);
            MemoryStream frame = new MemoryStream();
            SerializeUtils.WriteInt(frame, (int)body.Length + (answered < 0 ? 4 : 8));
            SerializeUtils.WriteInt(frame, message.GetId());
            if (answered >= 0) SerializeUtils.WriteInt(frame, answered);
            body.WriteTo(frame);
            return frame.ToArray();
        }

        static byte[] ReadExactly(NetworkStream stream, int count)
        {
            byte[] bytes = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = stream.Read(bytes, offset, count - offset);
                // A 0 read means the client closed the connection, which fails the test instead of
                // looping.
                Assert.True(read > 0, "connection closed");
                offset += read;
            }
            return bytes;
        }

        static void RunFramesUntil(System.Func<bool> done)
        {
            // At most 200 steps 10 ms apart, about 2 seconds, before giving up; the caller's
            // assertions then report the failure.
            for (int i = 0; i < 200 && !done(); i++)
            {
                PlayerLoop.Update();
                Thread.Sleep(10);
            }
        }

        static UnityNetWork Connect(TcpListener listener, out TcpClient server)
        {
            UnityNetWork net = UnityNetWork.Instance;
            // Stopping first is needed because StartNetWork does nothing while the shared
            // singleton is still connecting or connected from an earlier test.
            net.StopNetWork();
            bool connected = false;
            Callback onConnected = () => connected = true;
            net.OnConnectedEvent += onConnected;
            net.IPAddress = "127.0.0.1";
            // The listener was started on port 0, so the port the system assigned is read back
            // from its endpoint.
            net.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            net.StartNetWork();
            // Blocks until the background thread connects; the connected event still waits for a
            // frame step to run the queued notice.
            server = listener.AcceptTcpClient();
            RunFramesUntil(() => connected);
            // Removed because the singleton and its events outlive the test.
            net.OnConnectedEvent -= onConnected;
            Assert.True(connected);
            Assert.Equal(NetState.Connected, net.CurNetState);
            return net;
        }

        [Fact]
        public void MessageWithBeansSurvivesSerializeThenDeserialize()
        {
            ResViewPlayerInfoMessage message = new ResViewPlayerInfoMessage();
            message.Result = 3;
            message.PlayerSyncInfo = new PlayerSyncInfo();
            ResRelationshipPlayerListMessage list = new ResRelationshipPlayerListMessage();
            list.GetFriendList().Add(new RelationshipPlayer());
            list.GetFriendList().Add(new RelationshipPlayer());

            MemoryStream stream = new MemoryStream();
            message.Serialize(stream);
            list.Serialize(stream);
            byte[] bytes = stream.ToArray();
            stream.Position = 0;
            ResViewPlayerInfoMessage copy = new ResViewPlayerInfoMessage();
            copy.Deserialize(stream);
            ResRelationshipPlayerListMessage listCopy = new ResRelationshipPlayerListMessage();
            listCopy.Deserialize(stream);

            // Both messages were read in order from one stream; ending exactly at its length shows
            // each one consumed only its own bytes.
            Assert.Equal(bytes.Length, stream.Position);
            Assert.Equal(3, copy.Result);
            Assert.NotNull(copy.PlayerSyncInfo);
            Assert.Equal(2, listCopy.GetFriendList().Count);
            Assert.Empty(listCopy.GetBlackPlayerList());
            MemoryStream again = new MemoryStream();
            copy.Serialize(again);
            listCopy.Serialize(again);
            // Serializing the copies again must give the same bytes, including the empty
            // blacklist.
            Assert.Equal(bytes, again.ToArray());
        }

        [Fact]
        public void SendsRequestAndRaisesTheReplyEventOnTheFrameLoop()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            TcpClient server;
            UnityNetWork net = Connect(listener, out server);
            NetworkStream stream = server.GetStream();

            ReqLoginMessage request = new ReqLoginMessage();
            // This is the first request on the fresh connection and a lock message by default, so
            // it gets request number 1.
            net.SendMessage(request);
            int length = SerializeUtils.ReadInt(new MemoryStream(ReadExactly(stream, 4)));
            byte[] rest = ReadExactly(stream, length);
            // A client frame holds the id right after the length, with no answer number.
            Assert.Equal(request.GetId(), SerializeUtils.ReadInt(new MemoryStream(rest)));

            Message received = null;
            MessageEvent.MessageDelegate onLogin = m => received = m;
            net.Protocol.OnResLoginResultMessage += onLogin;
            // Starts at Lock because SendMessage raised the change to Lock before this handler was
            // added.
            LockMsgStatus status = LockMsgStatus.Lock;
            Callback<LockMsgStatus> onLock = s => status = s;
            net.OnLockMsgStatusChangeEvent += onLock;
            int heard = net.ReceivedMessageCount;
            byte[] push = Frame(new ResServerInfoMessage(), 0); // a push answers no request: the login stays locked
            stream.Write(push, 0, push.Length);
            // Waiting on the received count makes sure the push was handled before the status is
            // checked.
            RunFramesUntil(() => net.ReceivedMessageCount > heard);
            Assert.Equal(LockMsgStatus.Lock, status);
            byte[] reply = Frame(new ResLoginResultMessage(), 1);
            stream.Write(reply, 0, reply.Length);
            // Nothing is raised until the next frame step, because socket results only queue
            // actions for Update.
            Assert.Null(received); // raised on a frame, not on the socket thread
            RunFramesUntil(() => received != null);
            net.Protocol.OnResLoginResultMessage -= onLogin;
            net.OnLockMsgStatusChangeEvent -= onLock;

            Assert.IsType<ResLoginResultMessage>(received);
            // The reply answered request 1, which empties the waiting list.
            Assert.Equal(LockMsgStatus.Unlock, status);
            net.StopNetWork();
            server.Close();
            listener.Stop();
        }

        [Fact]
        public void DroppedConnectionRaisesTheDropEvent()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            TcpClient server;
            UnityNetWork net = Connect(listener, out server);
            bool dropped = false;
            Callback<bool> onDrop = hasFailed => dropped = true;
            net.OnNetDropedEvent += onDrop;

            // Closing the server side makes the client's Read return 0, and the reading thread
            // turns that into a drop notice.
            server.Close();
            RunFramesUntil(() => dropped);
            net.OnNetDropedEvent -= onDrop;

            Assert.True(dropped);
            // A drop, unlike StopNetWork, leaves the state as Droped.
            Assert.Equal(NetState.Droped, net.CurNetState);
            net.StopNetWork();
            listener.Stop();
        }
    }
}
