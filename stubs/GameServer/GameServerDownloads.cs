// Stand-in for the game's download host: the files that LoginManager downloads at the start, from what
// the operators put in: the login announcement (announcement.txt, empty while there is none) and the
// app's update links a version (link_url.txt). The game's fixed host reaches it through the engine
// stand-in's $GAME_HTTP_HOSTS.
using System.Collections.Generic;
using Newtonsoft.Json;

public partial class GameServer
{
    /// <summary>What the operators put in: the announcement that the login screen shows.</summary>
    public void SetLoginAnnouncement(string content)
    {
        _state.SetLoginAnnouncement(content);
    }

    /// <summary>What the operators put in: for clients of an app version, whether an update is out, where and what it says.</summary>
    public void SetAppLink(int appVersion, bool isUpdate, string url, string content)
    {
        _state.SetAppLink(appVersion, isUpdate, url, content);
    }

    /// <summary>The host's files by name; null when there is no such file.</summary>
    private string GetDownloadFile(string name)
    {
        switch (name)
        {
            case "ServerList.txt":
                return GetServerListText();
            case "announcement.txt":
                return _state.GetLoginAnnouncement();
            case "link_url.txt":
                return _state.GetAppLinks();
            default:
                return null;
        }
    }
}

public partial class GameServerState
{
    private string _loginAnnouncement = string.Empty;
    private Dictionary<string, object> _appLinks = new Dictionary<string, object>();

    public void SetLoginAnnouncement(string content)
    {
        lock (_lock)
        {
            _loginAnnouncement = content;
        }
    }

    public string GetLoginAnnouncement()
    {
        lock (_lock)
        {
            return _loginAnnouncement;
        }
    }

    public void SetAppLink(int appVersion, bool isUpdate, string url, string content)
    {
        lock (_lock)
        {
            _appLinks[appVersion.ToString()] = new { type = isUpdate, url = url, content = content };
        }
    }

    /// <summary>link_url.txt: the links by app version; none while the operators put none in.</summary>
    public string GetAppLinks()
    {
        lock (_lock)
        {
            return _appLinks.Count > 0 ? JsonConvert.SerializeObject(_appLinks) : null;
        }
    }
}
