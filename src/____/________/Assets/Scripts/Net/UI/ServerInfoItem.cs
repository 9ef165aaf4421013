/*
 * One server row. UpdateServerInfo fills in the name, picks a state icon from sprite names set on
 * ServerListPanel, and enables the button only for servers not in Stop state. Clicks go back to
 * the panel, which also sets the selected flag that decides whether a click selects the server or
 * confirms it.
 */
using UnityEngine;

public class ServerInfoItem : MonoBehaviour
{
    public UILabel serverNameLab;
    public UIButton selectBtn;
    public UISprite stateSpr;
    public ServerListPanel serverListPanel;

    private int _serverId;
    private bool _isSelected;
    /// <summary>
    /// Starts as Stop so that a row never filled in ignores clicks.
    /// </summary>
    private ServerState _state = ServerState.Stop;

    public int ServerId
    {
        get { return _serverId; }
    }

    public ServerState State
    {
        get {  return _state; }
    }

    void Awake()
    {
        if (serverNameLab == null  
            || selectBtn == null
            || stateSpr == null
            || serverListPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ServerInfoItem bind error");
            }
        }

        EventDelegate.Add(selectBtn.onClick, OnSelectServer);
    }

    public void UpdateServerInfo(ServerInfo serverInfo)
    {
        // A null lookup leaves the row's previous content in place.
        if (serverInfo == null)
        {
            return;
        }

        _serverId = serverInfo.id;
        serverNameLab.text = serverInfo.name;
        // The raw state number is cast to ServerState; any value other than Normal or Busy gets
        // the stop icon.
        _state = (ServerState)serverInfo.state;
        
        if (_state == ServerState.Normal)
        {
            stateSpr.spriteName = serverListPanel.normalServerStateIco;
        }
        else if (_state == ServerState.Busy)
        {
            stateSpr.spriteName = serverListPanel.busyServerStateIco;
        }
        else
        {
            stateSpr.spriteName = serverListPanel.stopServerStateIco;
        }
        
        // Resizes the sprite to the native size of the chosen icon.
        stateSpr.MakePixelPerfect();

        selectBtn.isEnabled = _state == ServerState.Stop ? false : true;

    }

    void OnSelectServer()
    {
        if (_state == ServerState.Stop)
        {
            return;
        }

        // A first click on an unselected row selects and commits it; a click on the row that is
        // already selected closes the list, which commits the same selection.
        if (!_isSelected)
        {
            serverListPanel.OnClickSelectServer(_serverId);
        }
        else
        {
            serverListPanel.ClosePanel();
        }
    }

    public void SetSelectedState(bool isSelected)
    {
        _isSelected = isSelected;
    }
}
