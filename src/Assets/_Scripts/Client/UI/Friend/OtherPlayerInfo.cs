/*
 * Shows another player's profile: name, level, VIP, fight power, the roster of characters, and
 * chat, blacklist and add-friend buttons. The panel is opened with a PlayerInfo as its parameter,
 * which OnPanelOpenStart receives. UpdatePanel picks the data source by its SystemType, then fills
 * the labels, the pooled character rows and the buttons. Friend manager events re-run only the
 * button logic, and only while the panel is open, so the buttons follow list changes made from
 * here or elsewhere. Button clicks go through FriendMgr and AlertMgr and use the playerId and name
 * cached by the last open.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#endregion

/// <summary>
///     其他玩家信息
/// </summary>
[RequireComponent(typeof (OpenClosePanel))]
public class OtherPlayerInfo : MonoBehaviour
{
    public UILabel labName;
    public UILabel labFightCapacity;
    public UILabel labLevel;
    public UILabel labVip;
    public UIGrid characters;
    public UIScrollView scrollView;
    public UIGrid interactiveGrid;
    public UIButton chatBtn; //聊天
    public UIButton addBlackBtn; //加入黑名单
    public UIButton addFriendBtn; //加为好友
    public GameObject blackObj;

    /// <summary>
    /// Template for extra character rows: the first CharacterItemInfo found under the characters
    /// grid, cloned when a player has more characters than the pool holds.
    /// </summary>
    private CharacterItemInfo _characterItem;
    /// <summary>
    /// Pool of row items, starting with every CharacterItemInfo already under the grid; it only
    /// grows, and surplus rows are hidden rather than destroyed.
    /// </summary>
    private List<CharacterItemInfo> _characterList = new List<CharacterItemInfo>();
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Source system and id from the last open; the click handlers and the button state read
    /// playerId from here.
    /// </summary>
    private PlayerInfo _playerInfo;
    private PlayerSyncInfo _playerSyncInfo;
    /// <summary>
    /// Name cached at update time for the whisper target and the blacklist prompt.
    /// </summary>
    private string _playerName;

    private void Awake()
    {
        if (labName == null ||
            labFightCapacity == null ||
            labLevel == null ||
            labVip == null ||
            characters == null ||
            scrollView == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("OtherPlayerInfo component not bind!");
            }
        }

        // Collects the rows placed under the grid in the scene; index 0 must exist because it
        // becomes the clone template.
        characters.GetComponentsInChildren(_characterList);
        _characterItem = _characterList[0];

        _openClosePanel = GetComponent<OpenClosePanel>();

        if (chatBtn != null)
        {
            EventDelegate.Add(chatBtn.onClick, OnChatClick);
        }
        if (addBlackBtn != null)
        {
            EventDelegate.Add(addBlackBtn.onClick, OnBlackClick);
        }
        if (addFriendBtn != null)
        {
            EventDelegate.Add(addFriendBtn.onClick, OnAddFriendClick);
        }
        // Each open passes its PlayerInfo through this event, and the panel content is rebuilt
        // there.
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        // Subscribed for the component's whole lifetime, even while the panel is closed; the
        // handlers check IsOpened themselves.
        FriendMgr friendMgr = Singleton<GameManager>.Instance.FriendMgr;
        friendMgr.OnRelationshipListRefreshEvent += OnRelationshipListRefresh;
        friendMgr.OnAddRelationshipEvent += OnAddRelationship;
        friendMgr.OnRemoveRelationshipEvent += OnRemoveRelationship;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        // The singleton may already be gone during teardown, so the unsubscribe is guarded.
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            FriendMgr friendMgr = gameManager.FriendMgr;
            friendMgr.OnRelationshipListRefreshEvent -= OnRelationshipListRefresh;
            friendMgr.OnAddRelationshipEvent -= OnAddRelationship;
            friendMgr.OnRemoveRelationshipEvent -= OnRemoveRelationship;
        }
    }

    /// <summary>
    /// The open parameter must be a boxed PlayerInfo. The scroll view is reset after the rows
    /// change so the list starts at the top.
    /// </summary>
    private void OnPanelOpenStart(object param)
    {
        UpdatePanel((PlayerInfo) param);
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Chooses where the PlayerSyncInfo comes from by systemType. Gang applicants are copied field
    /// by field into a local object. The friend, ranking and world boss systems hand back their own
    /// objects. Every other type, including Character from the head panel, looks the player up in
    /// the main scene.
    /// </summary>
    private void UpdatePanel(PlayerInfo info)
    {
        _playerInfo = info;
        long playerId = info.playerId;
        SystemType systemType = info.systemType;
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (systemType == SystemType.Gang)
        {
            // Created on the first gang view and reused afterwards, so its fields are overwritten
            // on each gang open.
            if (_playerSyncInfo == null)
            {
                _playerSyncInfo = new PlayerSyncInfo();
            }

            ApplyerDetail applyerDetail = Singleton<GameManager>.Instance.GangMgr.GangApplyerMgr.GetApplyerDetail(playerId);
            GangApplyerInfo applyerInfo = applyerDetail.detailInfo.ApplyerInfo;
            //玩家基础信息
            _playerSyncInfo.PlayerName = applyerInfo.Name;
            _playerSyncInfo.VipLevel = applyerInfo.VipLevel;
            _playerSyncInfo.PlayerLevel = applyerInfo.Level;
            _playerSyncInfo.Fighting = applyerInfo.FightPower;
            _playerSyncInfo.OfflineTime = applyerInfo.OfflineTime;
            _playerSyncInfo.SetCharacterSyncInfo(applyerDetail.detailInfo.GetCharacters());
        }
        else if (systemType == SystemType.FriendRelationship)
        {
            _playerSyncInfo = gameManager.FriendMgr.CurViewPlayerInfo;
        }
        else if (systemType == SystemType.Ranking)
        {
            _playerSyncInfo = gameManager.CharacterRankMgr.GetPlayerInfo(playerId);
        }
        else if (systemType == SystemType.WorldBoss)
        {
            _playerSyncInfo = Singleton<GameManager>.Instance.WorlBossMgr.GetOtherPlayerInfoById(playerId);
        }
        else
        {
            _playerSyncInfo = gameManager.MainSceneMgr.GetOtherPlayerInfoById(playerId);
        }

        // The button state is given the systemType here so the world boss rule can hide chat.
        UpdatePlayerInfo();
        UpdateFriendRelationshipBtnState(systemType);
    }

    private void UpdatePlayerInfo()
    {
        labName.text = _playerSyncInfo.PlayerName;
        _playerName = _playerSyncInfo.PlayerName;
        // Level and VIP both format through the same language string id.
        labLevel.text = string.Format(LanUtil.GetLanStr(1038), _playerSyncInfo.PlayerLevel);
        labVip.text = string.Format(LanUtil.GetLanStr(1038), _playerSyncInfo.VipLevel);
        labFightCapacity.text = _playerSyncInfo.Fighting.ToString();
        UpdateCharacterList(_playerSyncInfo.GetCharacterSyncInfo());
    }

    /// <summary>
    /// Reuses the pooled rows in order and clones the template for any shortfall. Example: with 3
    /// pooled rows and 5 characters, rows 0-2 are reused and 2 clones are added. With 2 characters,
    /// row 2 is hidden.
    /// </summary>
    private void UpdateCharacterList(List<CharacterSyncInfo> characterSyncInfo)
    {
        int index;
        int charListCount = characterSyncInfo.Count;
        for (index = 0; index < charListCount; index++)
        {
            CharacterItemInfo characterItem;
            if (index < _characterList.Count)
            {
                characterItem = _characterList[index];
            }
            else
            {
                // The clone copies the template's position, rotation, parent and local scale so it
                // lays out like the rows already in the grid.
                Transform itemTrans = _characterItem.transform;
                characterItem = (CharacterItemInfo) CharacterItemInfo.Instantiate(_characterItem, itemTrans.position, itemTrans.rotation);
                characterItem.transform.parent = itemTrans.parent;
                characterItem.transform.localScale = itemTrans.localScale;
                _characterList.Add(characterItem);
            }
            characterItem.SetCharacter(characterSyncInfo[index]);
            characterItem.gameObject.SetActive(true);
        }

        // index carries on from the first loop, so only rows past the character count are hidden.
        int characterItemCount = _characterList.Count;
        for (; index < characterItemCount; index++)
        {
            _characterList[index].gameObject.SetActive(false);
        }

        // Repositions after rows are activated and hidden so the grid closes the gaps.
        characters.Reposition();
    }

    /// <summary>
    /// Opens the chat panel before selecting the whisper target by the cached name, then closes
    /// this panel.
    /// </summary>
    private void OnChatClick()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.ChatPanel);
        Singleton<GameManager>.Instance.ChatMgr.SelectWhisperPlayer(_playerName);
        _openClosePanel.Close(false);
    }

    /// <summary>
    /// Both prompts lead to ConfirmAddBlack; a different message is shown when the player is
    /// currently a friend.
    /// </summary>
    private void OnBlackClick()
    {
        FriendMgr friendMgr = Singleton<GameManager>.Instance.FriendMgr;
        bool isAlreadyImFriend = friendMgr.IsInRelationshipList(RelationshipType.FriendsList, _playerInfo.playerId);
        if (isAlreadyImFriend == false)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(5007), _playerName), ConfirmAddBlack);
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129367), ConfirmAddBlack);
        }
    }

    private void ConfirmAddBlack(bool yesOrNo)
    {
        if (yesOrNo)
        {
            AddRelationshipResult result = Singleton<GameManager>.Instance.FriendMgr.AddRelationshipPlayer(RelationshipType.BlackList, _playerInfo.playerId);
            // Only the over-limit and already-present failures show a tip; other failure results
            // end silently.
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
            }
        }
    }

    /// <summary>
    /// A blacklisted player can't be added as a friend: a tip is shown and no request is made. Of
    /// the failures, only the over-limit one is reported.
    /// </summary>
    private void OnAddFriendClick()
    {
        FriendMgr friendMgr = Singleton<GameManager>.Instance.FriendMgr;
        bool isInBlackList = friendMgr.IsInRelationshipList(RelationshipType.BlackList, _playerInfo.playerId);
        if (isInBlackList)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129362));
        }
        else
        {
            AddRelationshipResult result = Singleton<GameManager>.Instance.FriendMgr.AddRelationshipPlayer(RelationshipType.FriendsList, _playerInfo.playerId);
            if (result != AddRelationshipResult.Success)
            {
                AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
                if (result == AddRelationshipResult.ExceedMaxCount)
                {
                    alertMgr.OpenSimpleTips(LanUtil.GetLanStr(129366));
                }
            }
        }
    }

    /// <summary>
    /// Skipped while closed; the next open rebuilds the buttons anyway.
    /// </summary>
    private void OnRelationshipListRefresh()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateFriendRelationshipBtnState();
    }

    /// <summary>
    /// Failed adds and removes leave the buttons as they are.
    /// </summary>
    private void OnAddRelationship(RelationshipType type, AddRelationshipResult result)
    {
        if (!_openClosePanel.IsOpened || result != AddRelationshipResult.Success)
        {
            return;
        }
        UpdateFriendRelationshipBtnState();
    }

    private void OnRemoveRelationship(RelationshipType type,RemoveRelationshipResult result)
    {
        if (!_openClosePanel.IsOpened || result != RemoveRelationshipResult.Success)
        {
            return;
        }
        UpdateFriendRelationshipBtnState();
    }

    /// <summary>
    /// Sets the button layout from the player's relation to the viewer, tested in this order: self,
    /// in neither list, blacklisted, else friend. A player in both lists therefore gets the
    /// blacklist layout. Event handlers call it with the default None, so the WorldBoss rule is
    /// applied only on the open path.
    /// </summary>
    private void UpdateFriendRelationshipBtnState(SystemType systemType = SystemType.None)
    {
        FriendMgr friendMgr = Singleton<GameManager>.Instance.FriendMgr;
        bool isInBlackList = friendMgr.IsInRelationshipList(RelationshipType.BlackList, _playerInfo.playerId);
        bool isInFriendsList = friendMgr.IsInRelationshipList(RelationshipType.FriendsList, _playerInfo.playerId);
        bool isSelf = _playerInfo.playerId == Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;

        if (isSelf)
        {
            chatBtn.gameObject.SetActive(true);
            // Own profile: chat stays visible but disabled, and neither relationship button is
            // shown.
            chatBtn.isEnabled = false;
            addBlackBtn.gameObject.SetActive(false);
            addFriendBtn.gameObject.SetActive(false);

            blackObj.gameObject.SetActive(false);
        }
        else if (!isInBlackList && !isInFriendsList)
        {
            chatBtn.gameObject.SetActive(true);
            // Chat is enabled only when OfflineTime equals -1.
            chatBtn.isEnabled = _playerSyncInfo.OfflineTime == -1;
            addBlackBtn.gameObject.SetActive(true);
            addFriendBtn.gameObject.SetActive(true);

            blackObj.gameObject.SetActive(false);
        }
        else if (isInBlackList)
        {
            // Blacklisted: all three buttons are hidden and blackObj is shown instead.
            chatBtn.gameObject.SetActive(false);
            addBlackBtn.gameObject.SetActive(false);
            addFriendBtn.gameObject.SetActive(false);

            blackObj.gameObject.SetActive(true);
        }
        else
        {
            chatBtn.gameObject.SetActive(true);
            chatBtn.isEnabled = _playerSyncInfo.OfflineTime == -1;
            addBlackBtn.gameObject.SetActive(true);
            addFriendBtn.gameObject.SetActive(false);

            blackObj.gameObject.SetActive(false);
        }

        // Applied after the branches so it overrides whichever branch showed chat.
        if (systemType == SystemType.WorldBoss)
        {
            chatBtn.gameObject.SetActive(false);
        }

        // repositionNow makes the grid lay out the remaining visible buttons again.
        interactiveGrid.repositionNow = true;
    }

    /// <summary>
    /// Open parameter for this panel: the system the player came from and the id to look up there.
    /// </summary>
    public struct PlayerInfo
    {
        public SystemType systemType;
        public long playerId;

        public PlayerInfo(SystemType systemType, long playerId)
        {
            this.systemType = systemType;
            this.playerId = playerId;
        }
    }
}
