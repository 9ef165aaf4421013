/*
 * Popup of actions on a player clicked in chat: whisper, view details or blacklist. The PlayerLink
 * given when the panel opens is stored in _playerId and _playerName, and every button handler uses
 * them. Viewing sends a request whose answer comes back through FriendMgr's view event.
 * Blacklisting goes through a yes/no dialog and then FriendMgr; failures are reported in the
 * dialog callback, and success is handled by the relationship event. Both event handlers ignore
 * events while the panel is closed.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class PlayerLinkPanel : MonoBehaviour
{
    public UIButton whisperChatBtn;
    public UIButton viewBtn;
    public UIButton blackBtn;

    private long _playerId;
    private string _playerName = string.Empty;

    private OpenClosePanel _openClose;

    private void Awake()
    {
        // Missing buttons abort setup, so no handlers or events are hooked.
        if (whisperChatBtn == null || viewBtn == null || blackBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("PlayerLink Panel bind error");
            }
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelOpenStart;

        EventDelegate.Add(whisperChatBtn.onClick, OnWhisperChatClick);
        EventDelegate.Add(viewBtn.onClick, OnViewPlayerDetailClick);
        EventDelegate.Add(blackBtn.onClick, OnAddToBlackListClick);

        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.FriendMgr.OnViewPlayerInfoEvent += OnViewPlayerInfo;
        gameManager.FriendMgr.OnAddRelationshipEvent += OnAddRelationship;
    }

    void OnDestroy()
    {
        if (_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnPanelOpenStart;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.FriendMgr.OnViewPlayerInfoEvent -= OnViewPlayerInfo;
            gameManager.FriendMgr.OnAddRelationshipEvent -= OnAddRelationship;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // The open parameter must be a PlayerLink; any other type makes this cast throw.
        PlayerLink playerLink = (PlayerLink)param;
        _playerId = playerLink.PlayerId;
        _playerName = playerLink.PlayerName;
    }

    private void OnViewPlayerInfo()
    {
        if (!_openClose.IsOpened)
        {
            return;
        }
        // A null result means the player couldn't be found, and shows the same tip text id
        // ChatPanel uses for an offline player.
        PlayerSyncInfo playerSyncInfo = Singleton<GameManager>.Instance.FriendMgr.CurViewPlayerInfo;
        if (playerSyncInfo == null)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5017));
        }
        else
        {
            OtherPlayerInfo.PlayerInfo playerInfo = new OtherPlayerInfo.PlayerInfo()
            {
                systemType = SystemType.FriendRelationship,//其它玩家系统
                playerId = _playerId
            };
            Singleton<UIManager>.Instance.OpenPanel(PanelType.OtherPlayerInfoPanel, false,playerInfo);
        }
        // The popup closes whether or not the details opened.
        _openClose.Close();
    }

    private void OnAddRelationship(RelationshipType type, AddRelationshipResult result)
    {
        // Only a successful blacklist add that arrives while the popup is open is acted on.
        if (!_openClose.IsOpened || type != RelationshipType.BlackList || result != AddRelationshipResult.Success)
        {
            return;
        }
        Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602));
        _openClose.ClosePanel();
    }

    private void OnWhisperChatClick()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        // Blacklisted players can't be whispered; the name is handed to ChatMgr only otherwise.
        if (!gameManager.FriendMgr.IsInRelationshipList(RelationshipType.BlackList, _playerName))
        {
            gameManager.ChatMgr.SelectWhisperPlayer(_playerName);
            _openClose.Close();
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5051));
        }
    }

    private void OnViewPlayerDetailClick()
    {
        Singleton<GameManager>.Instance.FriendMgr.ReqViewPlayerInfo(_playerId);
    }

    private void OnAddToBlackListClick()
    {
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(5007), _playerName),
                                                      AddToBlackListCallBack, LanUtil.GetLanStr(2109), LanUtil.GetLanStr(2110));
    }

    /// <summary>
    /// Only a yes answer acts. On failure, tips cover a full list and an existing entry, and the
    /// popup closes. On success the popup stays open here, and OnAddRelationship closes it.
    /// </summary>
    private void AddToBlackListCallBack(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }
        GameManager gameManager = Singleton<GameManager>.Instance;
        AddRelationshipResult result = gameManager.FriendMgr.AddRelationshipPlayer(RelationshipType.BlackList,
                                                                                   _playerId);
        if (result != AddRelationshipResult.Success)
        {
            AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
            if (result == AddRelationshipResult.ExceedMaxCount)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(5049));
            }
            else if (result == AddRelationshipResult.AlreadyExist)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(5050));
            }

            _openClose.Close();
        }
    }
}
