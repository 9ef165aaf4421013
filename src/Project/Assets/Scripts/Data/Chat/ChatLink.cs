/*
 * Chat links are small objects that serialize to a single-line JSON string using the chat
 * manager's serializer settings, and each subclass defines what happens when the link is used
 * through Link. A player link passes itself to the chat manager unless its name matches the main
 * player's. A gang link asks the player to confirm only when they have no gang, and a yes sends a
 * join request and shows a tip.
 */
using Newtonsoft.Json;

public abstract class ChatLink
{
    /// <summary>
    /// Only the parameterized subclass constructors set this; the parameterless ones leave it at 0
    /// until Type is assigned.
    /// </summary>
    protected int _type;

    public int Type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }

    public abstract void Link();

    public string GetJsonStr()
    {
        string jsonStr = JsonConvert.SerializeObject(this, Formatting.None, Singleton<GameManager>.Instance.ChatMgr.ChatJsonSetting);
        // Removes any raw newline characters left in the serialized text so the string stays on
        // one line.
        return jsonStr = jsonStr.Replace("\n", string.Empty);
    }
}

public class PlayerLink : ChatLink
{
    private long _playerId;
    private string _playerName;
    
    public string PlayerName
    {
        set
        {
            _playerName = value;
        }
        get
        {
            return _playerName;
        }
    }
    public long PlayerId
    {
        set
        {
            _playerId = value;
        }
        get
        {
            return _playerId;
        }
    }
    public PlayerLink()
    {
    }

    public PlayerLink(long playerId, string playerName)
    {
        _type = (int)LinkType.Player;
        _playerName = playerName;
        _playerId = playerId;
    }

    public override void Link()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Matching is by name, not id, so a link carrying the main player's own name does nothing
        // when used.
        if (gameMgr.MainPlayer.PlayerInfo.PlayerName != _playerName)
        {
            gameMgr.ChatMgr.SelectPlayerLink(this);
        }
    }
}

public class JoinGangLink : ChatLink
{
    private long _gangId;
    private string _gangName;

    public long GangId
    {
        set
        {
            _gangId = value;
        }
        get
        {
            return _gangId;
        }
    }
    public string GangName
    {
        set
        {
            _gangName = value;
        }
        get
        {
            return _gangName;
        }
    }

    public JoinGangLink()
    {
    }
    
    public JoinGangLink(long gangId, string gangName)
    {
        _type = (int)LinkType.JoinGang;
        _gangId = gangId;
        _gangName = gangName;
    }

    public override void Link()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // A player who already belongs to a gang gets no prompt and no request.
        if (gameMgr.GangMgr.HasGang)
        {
            return;
        }
		
		// The gang name fills the first placeholder of text 5015, and ApplyJoinGang is called with
		// the player's answer.
		Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(5015), _gangName), ApplyJoinGang);
    }

    private void ApplyJoinGang(bool yesOrNo)
    {
        // Only a yes sends the join request for this link's gang id and shows tip 5016; a no does
        // nothing.
        if (yesOrNo)
        {
            Singleton<GameManager>.Instance.GangMgr.GangJoinMgr.ApplyJoinGang(_gangId);
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5016), null);
        }
    }
}
