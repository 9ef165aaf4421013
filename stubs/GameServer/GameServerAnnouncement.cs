// Stand-in for the game server's announcements: the server announcements a player gets at game start
// (ResServerAnnouncementsMessage) and the GM's rolling announcements sent to every player online
// (ResGMAnnouncementIMMessage). What they say is what the operators put in (GameServer.AddServerAnnouncement, Announce).
using System.Collections.Generic;

public partial class GameServerState
{
    private List<string> _serverAnnouncements = new List<string>();

    public void AddServerAnnouncement(string content)
    {
        lock (_lock)
        {
            _serverAnnouncements.Add(content);
        }
    }

    /// <summary>The server announcements as the client gets them at game start.</summary>
    public ResServerAnnouncementsMessage GetServerAnnouncements()
    {
        lock (_lock)
        {
            ResServerAnnouncementsMessage message = new ResServerAnnouncementsMessage();
            message.SetContents(new List<string>(_serverAnnouncements));
            return message;
        }
    }

    /// <summary>Sends a message to every player online.</summary>
    public void SendToAllOnline(Message message)
    {
        List<GameServerConnection> connections;
        lock (_lock)
        {
            connections = new List<GameServerConnection>(_online.Values);
        }
        foreach (GameServerConnection connection in connections)
        {
            connection.Send(message);
        }
    }
}
