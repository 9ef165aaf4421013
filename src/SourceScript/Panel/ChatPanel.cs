/*
 * Drives the chat window's three channels (world, gang and whisper). It keeps one current channel,
 * shows only that channel's input fields and message list, and routes sends to ChatMgr. Toggle
 * changes and panel opening both lead into OnSelectChannel, which stores _curChatChannel and
 * refreshes chatContent from ChatMgr's list for that channel. Manager events are hooked in Awake
 * and unhooked in OnDestroy, and most handlers return early while the panel is closed, so the
 * display is rebuilt on the next open. Voice messages follow the same channel rules, with a timer
 * capping record length and a cooldown between recordings.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ChatPanel : MonoBehaviour
{
    public UIToggle worldToggle; //世界选项

    public UIToggle gangChannelToggle; //帮派选项

    public UIToggle whisperChannelToggle; //whisper 选项

    public UISprite gangChannelSpr; //帮派
    public UISprite gangIcoSpr; //帮派 ico

    public UIButton sendMsgBtn;
    public UIButton emojiBtn;
    public UISprite worldMsgCostSpr;
    public UILabel worldMsgCostLabel;

    public GameObject worldMsgSoulCost;
    public GameObject worldMsgItemCost;

    public UIInput worldMsgContentInput;
    public UIInput gangMsgContentInput;
    public UIInput whisperMsgContentInput;
    public UIInput whisperMsgPlayerInput;

    public OpenClosePanel recordPanel;
    public UIButton recordEntranceBtn;
    /// <summary>
    /// Length in unscaled seconds after which the timer set in OnStartRecord calls StopRecord by
    /// itself.
    /// </summary>
    public float recordMaxSecond;
    /// <summary>
    /// Minimum unscaled gap between StopRecord and turning the record button back on in
    /// OnSetRecordValid.
    /// </summary>
    public float recordMinIntervalSecond;

    public ChatContentPanel chatContent;

    public UISprite newWorldMsgNoticeSpr;
    public UISprite newGangMsgNoticeSpr;
    public UISprite newWhisperMsgNoticeSpr;
    public UIToggle showAnnounceNoticeToggle;

    public UIButton blackPlayersBtn;

    public OpenClosePanel playerLinkPanel;

    public OpenClosePanel blackPlayersPanel;

    public OpenClosePanel emojiPanel;


    /// <summary>
    /// Last chosen channel. It is kept while the panel is closed, so reopening returns to it,
    /// except that Gang falls back to World when the player has no gang.
    /// </summary>
    private ChatChannel _curChatChannel;
    private OpenClosePanel _openClosePanel;

    private int _curWhisperPlayerName;
    private int _curWhisperPlayerId;

    /// <summary>
    /// Whisper target captured when recording starts, so the voice clip goes to that name even if
    /// the name field changes before the clip is ready.
    /// </summary>
    private string _voiceMsgToPlayerName;

    /// <summary>
    /// Gate for OpenVoicePanel. Only OnSetRecordValid and OpenCanRecord change it.
    /// </summary>
    private bool _canRecord;
    /// <summary>
    /// Unscaled time of the last StopRecord, used as the start of the record cooldown.
    /// </summary>
    private float _stopRecordTime;
    /// <summary>
    /// Pending auto-stop. It is cancelled and nulled before a new one is made, so at most one can
    /// fire.
    /// </summary>
    private TimerEvent _stopRecordTimer;
    /// <summary>
    /// Pending cooldown timer that re-enables recording through OpenCanRecord.
    /// </summary>
    private TimerEvent _intervalRecordTimer;


    private void Awake()
    {
        // Any missing inspector binding aborts setup. No manager events, toggle handlers or panel
        // callbacks are hooked, and _openClosePanel stays null.
        if (worldToggle == null || gangChannelToggle == null || gangChannelSpr == null || gangIcoSpr == null ||
            sendMsgBtn == null || worldMsgCostSpr == null || worldMsgCostLabel == null ||
            worldMsgContentInput == null || gangMsgContentInput == null ||
            whisperChannelToggle == null || whisperMsgContentInput == null ||
            whisperMsgPlayerInput == null || recordPanel == null ||
            recordEntranceBtn == null || newWorldMsgNoticeSpr == null ||
            newGangMsgNoticeSpr == null ||
            newWhisperMsgNoticeSpr == null || showAnnounceNoticeToggle == null || blackPlayersBtn == null ||
            playerLinkPanel == null || blackPlayersPanel == null ||
            emojiBtn == null || emojiPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ChatPanel bind error");
            }
            return; //绑定错误，返回
        }

        // New-message dots start hidden. OnNewChatMsg turns them on, and OnSelectChannel clears
        // the dot for the channel being viewed.
        newWorldMsgNoticeSpr.gameObject.SetActive(false);
        newGangMsgNoticeSpr.gameObject.SetActive(false);
        newWhisperMsgNoticeSpr.gameObject.SetActive(false);

        _openClosePanel = GetComponent<OpenClosePanel>();
        // The open hook resets the channel and cost display each time the panel opens, because
        // most handlers skip updates while it is closed.
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnPanelStartClose;

        GameManager gameManager = Singleton<GameManager>.Instance;
        //帮派数据更新
        gameManager.GangMgr.OnGangDetailChangeEvent += UpdateGangState;
        //退出帮派
        gameManager.GangMgr.OnQuitGangEvent += OnQuitGang;
        //收到聊天消息
        gameManager.ChatMgr.OnNewChatEvent += OnNewChatMsg;
        gameManager.ChatMgr.OnSelectWhisperPlayerEvent += OnSelectWhisperPlayer;
        //服务器发回错误信息
        gameManager.ErrorMgr.OnErrorEvent += OnResErrorEvent;
        //魂魄数据改变
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChange;
        //物品数据改变
        gameManager.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChange;
        //免费发送世界聊天的次数状态
        gameManager.ChatMgr.OnFreeSendWorldMsgStateChangedEvent += OnFreeSendWorldMsgStateChanged;
        //选择玩家时触发
        gameManager.ChatMgr.OnSelectPlayerLinkEvent += OnSelectPlayerLink;
        // GlobalSetting row 1 supplies SpeakConsume and SpeakUseItem for every world-message cost
        // check in this class.
        GlobalSetting globalSetting = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        worldMsgCostLabel.text = string.Format(LanUtil.GetLanStr(2004), globalSetting.SpeakConsume);

        // The announcement toggle is on when announcements are shown. ChangeWorldChannelFilter
        // stores the inverse in ChatMgr.IsFilterAnnouncement.
        EventDelegate.Add(showAnnounceNoticeToggle.onChange, ChangeWorldChannelFilter);
        EventDelegate.Add(blackPlayersBtn.onClick, OnOpenBlackPlayersPanel);
        EventDelegate.Add(worldToggle.onChange, OnToggleWorldChannel);
        EventDelegate.Add(gangChannelToggle.onChange, OnToggleGangChannel);
        EventDelegate.Add(whisperChannelToggle.onChange, OnToggleWhisperChannel);
        EventDelegate.Add(emojiBtn.onClick, OnOpenEmojiPanel);
    }

    /// <summary>
    /// Unhooks the manager events. The null check skips this when no GameManager instance is
    /// available.
    /// </summary>
    void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.GangMgr.OnGangDetailChangeEvent -= UpdateGangState;
            gameManager.GangMgr.OnQuitGangEvent -= OnQuitGang;
            gameManager.ChatMgr.OnNewChatEvent -= OnNewChatMsg;
            gameManager.ChatMgr.OnSelectWhisperPlayerEvent -= OnSelectWhisperPlayer;
            gameManager.ErrorMgr.OnErrorEvent -= OnResErrorEvent;
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChange;
            gameManager.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChange;
            gameManager.ChatMgr.OnFreeSendWorldMsgStateChangedEvent -= OnFreeSendWorldMsgStateChanged;
            gameManager.ChatMgr.OnSelectPlayerLinkEvent -= OnSelectPlayerLink;
        }
    }

    private void OnOpenEmojiPanel()
    {
        emojiPanel.OpenPanel();
    }

    private void OnPanelStartOpen(object param)
    {
        ChatMgr chatMgr = Singleton<GameManager>.Instance.ChatMgr;
        // A stored Gang channel is no longer usable after leaving a gang, so the panel falls back
        // to World before selecting.
        if (_curChatChannel == ChatChannel.Gang && !Singleton<GameManager>.Instance.GangMgr.HasGang)
        {
            _curChatChannel = ChatChannel.World;
        }
        chatMgr.HasNewMsgNotice = false;

        // The toggle mirrors ChatMgr's filter flag inverted: filtering on means the toggle is
        // shown off.
        showAnnounceNoticeToggle.value = !chatMgr.IsFilterAnnouncement;

        // SelectChannel returns false on every path, so OnSelectChannel always runs here. That
        // reapplies inputs and the list even when the toggle was already on and no onChange fires.
        if (!SelectChannel(_curChatChannel))
        {
            OnSelectChannel(_curChatChannel);
        }

        UpdateGangState();
        UpdateWorldMsgCost();
        // Emoji picks are hooked on each open and unhooked in OnPanelStartClose, so the handler is
        // attached only while the panel is open.
        emojiPanel.GetComponent<ChatEmojiPanel>().SelectEmojiEvent += OnSelectEmoji;
    }

    private void OnPanelStartClose()
    {
        Singleton<GameManager>.Instance.ChatMgr.HasNewMsgNotice = false;
        emojiPanel.GetComponent<ChatEmojiPanel>().SelectEmojiEvent -= OnSelectEmoji;
    }

    private void OnSelectEmoji(string text)
    {
        // Appends the picked text to the current channel's input only; the other channels keep
        // their drafts.
        switch (_curChatChannel)
        {
            case ChatChannel.World:
                worldMsgContentInput.value += text;
                break;
            case ChatChannel.Gang:
                gangMsgContentInput.value += text;
                break;
            case ChatChannel.Whisper:
                whisperMsgContentInput.value += text;
                break;
        }
    }

    private void OnResErrorEvent(SystemType system, int errorType, int errorId)
    {
        // Error events come for every system. Only chat errors are shown, and only while this
        // panel is active in the hierarchy.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (system != SystemType.Chat)
        {
            //只显示Chat
            return;
        }

        MessageError error = (MessageError) errorId;
        // Only the offline-or-missing player error shows a tip; other chat error ids are ignored.
        if (error == MessageError.PLAYER_OFFLINE_OR_NOT_EXIST)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5017));
            return;
        }
    }

    public void OnOpenMainPanel()
    {
        MainSceneUIManager mainSceneUIManager = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIManager != null)
        {
            mainSceneUIManager.ClosePanel(PanelType.ChatPanel);
        }
    }

    private void OnQuitGang(long gangId)
    {
        UpdateGangState();
    }

    private void UpdateGangState()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        bool hasGang = Singleton<GameManager>.Instance.GangMgr.HasGang;
        // Without a gang, the gang toggle is disabled and its sprites are greyed with the shared
        // desaturate material. A null material restores normal drawing.
        gangChannelToggle.enabled = hasGang;
        if (hasGang)
        {
            gangChannelSpr.CustomMaterial = null;
            gangIcoSpr.CustomMaterial = null;
        }
        else
        {
            gangChannelSpr.CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
            gangIcoSpr.CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
        }
    }

    private void OnPlayerAttributeChange(PlayerAttributeType type, int value)
    {
        // Only the Soul attribute can change the soul-cost label colour.
        if (!_openClosePanel.IsOpened || type != PlayerAttributeType.Soul)
        {
            return;
        }
        UpdateWorldMsgCost();
    }

    private void OnItemInfoChange(ItemInfo item, int oldCount)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        GlobalSetting globalSetting = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        // Only changes to the speak item matter, because its count decides between item cost and
        // soul cost.
        if (globalSetting.SpeakUseItem == item.ItemId)
        {
            UpdateWorldMsgCost();
        }
    }

    /// <summary>
    /// Picks one of three displays. With a free send available, the soul widget shows 0 in white.
    /// Otherwise, holding at least one SpeakUseItem shows the item widget. Failing both, the soul
    /// widget shows SpeakConsume, in white if Soul covers it and red if not. For example, with
    /// SpeakConsume 10, a player with 8 soul sees red and one with 10 soul sees white.
    /// </summary>
    private void UpdateWorldMsgCost()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        GlobalSetting globalSetting = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        if (!gameManager.ChatMgr.FreeWorldMsgStatus)
        {
            if (gameManager.ItemMgr.GetItemCount(globalSetting.SpeakUseItem) >= 1)
            {
                worldMsgItemCost.SetActive(true);
                worldMsgSoulCost.SetActive(false);
            }
            else
            {
                worldMsgItemCost.SetActive(false);
                worldMsgSoulCost.SetActive(true);
                worldMsgCostLabel.text = string.Format(LanUtil.GetLanStr(2004), globalSetting.SpeakConsume);
                if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul >= globalSetting.SpeakConsume)
                    worldMsgCostLabel.color = Color.white;
                else
                    worldMsgCostLabel.color = Color.red;
            }
        }
        else
        {
            worldMsgItemCost.SetActive(false);
            worldMsgSoulCost.SetActive(true);
            worldMsgCostLabel.text = string.Format(LanUtil.GetLanStr(2004), 0);
            worldMsgCostLabel.color = Color.white;
        }
    }

    /// <summary>
    /// 免费世界聊天的消耗状态修改
    /// </summary>
    private void OnFreeSendWorldMsgStateChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateWorldMsgCost();
    }

    /// <summary>
    /// 玩家点击时触发
    /// </summary>
    /// <param name="playerLink"></param>
    private void OnSelectPlayerLink(PlayerLink playerLink)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // Passes the clicked link as the open parameter; PlayerLinkPanel casts it back to
        // PlayerLink.
        playerLinkPanel.Open(false, playerLink);            //弹出玩家连接面板
    }

    private void OnOpenBlackPlayersPanel()
    {
        blackPlayersPanel.Open(false);
    }

    /// <summary>
    /// Turns on the channel's toggle, and any unlisted channel maps to whisper. Setting a toggle
    /// that was off fires its NGUI onChange, which reaches OnSelectChannel through the toggle
    /// handlers below.
    /// </summary>
    private bool SelectChannel(ChatChannel channel)
    {
        UIToggle uiToggle = null;
        switch (channel)
        {
            case ChatChannel.World:
                uiToggle = worldToggle;
                break;
            case ChatChannel.Gang:
                uiToggle = gangChannelToggle;
                break;
            case ChatChannel.Whisper:
                uiToggle = whisperChannelToggle;
                break;
            default:
                uiToggle = whisperChannelToggle;
                break;
        }
        if (!uiToggle.value)
        {
            uiToggle.value = true;
            return false;
        }
        return false;
    }

    private void OnSelectChannel(ChatChannel channel)
    {
        _curChatChannel = channel;
        // Viewing a channel clears its own new-message dot.
        UpdateNoticeNewMsg(_curChatChannel, false);
        // Hides every input and the cost sprite first, then shows only the current channel's set.
        worldMsgContentInput.gameObject.SetActive(false);
        worldMsgCostSpr.gameObject.SetActive(false);
        gangMsgContentInput.gameObject.SetActive(false);
        whisperMsgPlayerInput.gameObject.SetActive(false);
        whisperMsgContentInput.gameObject.SetActive(false);
        switch (_curChatChannel)
        {
            case ChatChannel.World:
                worldMsgContentInput.gameObject.SetActive(true);
                worldMsgCostSpr.gameObject.SetActive(true);
                break;
            case ChatChannel.Gang:
                gangMsgContentInput.gameObject.SetActive(true);
                break;
            case ChatChannel.Whisper:
                whisperMsgPlayerInput.gameObject.SetActive(true);
                whisperMsgContentInput.gameObject.SetActive(true);
                break;
        }

        UpdateChannel();
    }

    private void OnToggleWorldChannel()
    {
        // UIToggle.current is the toggle that fired. Toggles turning off are ignored, so only the
        // one turning on selects a channel.
        if (UIToggle.current.value)
        {
            OnSelectChannel(ChatChannel.World);
        }
    }

    private void OnToggleGangChannel()
    {
        if (UIToggle.current.value)
        {
            OnSelectChannel(ChatChannel.Gang);
        }
    }

    private void OnToggleWhisperChannel()
    {
        if (UIToggle.current.value)
        {
            OnSelectChannel(ChatChannel.Whisper);
        }
    }

    private void UpdateChannel()
    {
        ChatMgr chatMgr = Singleton<GameManager>.Instance.ChatMgr;
        // Replaces the list content with ChatMgr's stored messages for the current channel.
        chatContent.UpdateChatList(chatMgr.GetChatMsgList(_curChatChannel));
    }

    /// <summary>
    /// Switches to whisper and fills the target name. This runs even while the panel is closed.
    /// </summary>
    public void OnSelectWhisperPlayer(string toPlayerName)
    {
        SelectChannel(ChatChannel.Whisper);
        whisperMsgPlayerInput.value = toPlayerName;
    }

    /// <summary>
    /// Sends the current channel's input after NGUI symbols are stripped. Every failed check
    /// returns with the input left as is; only a sent message clears it. Whisper validates content
    /// and target before the silence check, while gang and world check silence first.
    /// </summary>
    public void SendMsg()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        ChatMgr chatMgr = gameManager.ChatMgr;
        string msgContent = String.Empty;
        if (_curChatChannel == ChatChannel.Whisper)
        {
            msgContent = NGUIText.StripSymbols(whisperMsgContentInput.value);
            if (string.IsNullOrEmpty(msgContent))
            {
                return;
            }

            string targetPlayerName = NGUIText.StripSymbols(whisperMsgPlayerInput.value);
            // An empty target name, or the local player's own name, drops the whisper without a
            // tip.
            if (string.IsNullOrEmpty(targetPlayerName) ||
                targetPlayerName == gameManager.MainPlayer.PlayerInfo.PlayerName)
            {
                return;
            }

            if (CheckIsSilence())
            {
                return;
            }
            // Blacklisted targets are refused with a tip.
            if (gameManager.FriendMgr.IsInRelationshipList(RelationshipType.BlackList,targetPlayerName))
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5051));
                return;
            }

            chatMgr.ReqSendWhisperMsg(targetPlayerName, msgContent, ChatContentType.Text);
            whisperMsgContentInput.value = String.Empty;
        }
        else if (_curChatChannel == ChatChannel.Gang)
        {
            if (CheckIsSilence())
            {
                return;
            }

            msgContent = NGUIText.StripSymbols(gangMsgContentInput.value);
            if (string.IsNullOrEmpty(msgContent))
            {
                return;
            }

            chatMgr.ReqSendGangMsg(msgContent, ChatContentType.Text);
            gangMsgContentInput.value = String.Empty;
        }
        else
        {
            // Any channel other than Whisper and Gang is sent as world chat.
            if (CheckIsSilence())
            {
                return;
            }

            msgContent = NGUIText.StripSymbols(worldMsgContentInput.value);
            if (string.IsNullOrEmpty(msgContent))
            {
                return;
            }
            // Text that ChatMgr recognises as a GM command goes to the GM request with every '&'
            // removed. It skips the world cost check and is cleared.
            if (chatMgr.IsGmCommand(msgContent))
            {
                chatMgr.ReqSendGMMsg(msgContent.Replace("&", string.Empty));
                worldMsgContentInput.value = String.Empty;
                return;
            }

            // When the world message can't be paid for, the recharge notice opens and the typed
            // text is kept.
            if (!chatMgr.CanSendWorldMsg())
            {
                Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
                return;
            }

            chatMgr.ReqSendWorldMsg(msgContent, ChatContentType.Text);
            worldMsgContentInput.value = String.Empty;
        }
    }

    /// <summary>
    /// A message from another player on a channel not being viewed lights that channel's dot, even
    /// while the panel is closed. The list is appended only when the panel is open on that same
    /// channel.
    /// </summary>
    private void OnNewChatMsg(ChatChannel channel, ChatMsg chatMsg)
    {
        if (_curChatChannel != channel && chatMsg.SpeakerType == SpeakerType.OtherPlayer)
        {
            UpdateNoticeNewMsg(channel, true);
        }
        if (!_openClosePanel.IsOpened || _curChatChannel != channel)
        {
            return;
        }
        chatContent.NewChatMsg(chatMsg);
    }

    /// <summary>
    /// Returns true and shows the remaining mute time, formatted by
    /// StringBuilderExtension.TimeToString2, when the player is silenced.
    /// </summary>
    private bool CheckIsSilence()
    {
        ChatMgr chatMgr = Singleton<GameManager>.Instance.ChatMgr;
        if (chatMgr.IsSilence)
        {
            string info = string.Format(LanUtil.GetLanStr(5018), StringBuilderExtension.TimeToString2(chatMgr.SilenceTime));
            Singleton<AlertMgr>.Instance.OpenSimpleTips(info);
            return true;
        }
        return false;
    }

    private void UpdateNoticeNewMsg(ChatChannel channel, bool isShow)
    {
        switch (channel)
        {
            case ChatChannel.World:
                newWorldMsgNoticeSpr.gameObject.SetActive(isShow);
                break;
            case ChatChannel.Gang:
                newGangMsgNoticeSpr.gameObject.SetActive(isShow);
                break;
            case ChatChannel.Whisper:
                newWhisperMsgNoticeSpr.gameObject.SetActive(isShow);
                break;
        }
    }

    private void ChangeWorldChannelFilter()
    {
        ChatMgr chatMgr = Singleton<GameManager>.Instance.ChatMgr;
        // The toggle is on when announcements are shown, so the filter flag is its inverse. The
        // list is rebuilt so the change shows at once.
        chatMgr.IsFilterAnnouncement = !UIToggle.current.value;
        UpdateChannel();
    }

    /// <summary>
    /// Opens the record panel only when recording is allowed and the player isn't silenced. The
    /// channel's send rule must also pass: world needs CanSendWorldMsg, and whisper needs a
    /// non-empty target that isn't blacklisted. Gang adds no check here.
    /// </summary>
    public void OpenVoicePanel()
    {
        if (!_canRecord)
        {
            return;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        ChatMgr chatMgr = gameManager.ChatMgr;

        if (CheckIsSilence())
        {
            return;
        }

        if (_curChatChannel == ChatChannel.World)
        {
            if (!chatMgr.CanSendWorldMsg())
            {
                Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
                return;
            }
        }
        else if (_curChatChannel == ChatChannel.Whisper)
        {
            string targetPlayerName = NGUIText.StripSymbols(whisperMsgPlayerInput.value);
            if (string.IsNullOrEmpty(targetPlayerName))
            {
                return;
            }
            if (gameManager.FriendMgr.IsInRelationshipList(RelationshipType.BlackList, targetPlayerName))
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5051));
                return;
            }
        }

        recordPanel.Open();
    }

    public void OnStartRecord()
    {
        // Drops any earlier auto-stop, so a restarted recording gets the full recordMaxSecond.
        if (_stopRecordTimer != null)
        {
            _stopRecordTimer.Cancel();
            _stopRecordTimer = null;
        }
        if (_curChatChannel == ChatChannel.Whisper)
        {
            _voiceMsgToPlayerName = NGUIText.StripSymbols(whisperMsgPlayerInput.value);
        }
        // The unscaled timer still ends the recording at recordMaxSecond when Time.timeScale is
        // changed.
        _stopRecordTimer = Singleton<TimerEventMgr>.Instance.Add(recordMaxSecond, StopRecord, TimeType.Unscaled);
    }

    public void OnStopRecord()
    {
        StopRecord();
    }

    /// <summary>
    /// Cost and gang membership are checked again because they may have changed during recording.
    /// If they fail, the clip is dropped without a tip.
    /// </summary>
    private void OnVoiceMsgPrepared(string voiceUrl, string voiceText, uint millisecond)
    {
        ChatMgr chatMgr = Singleton<GameManager>.Instance.ChatMgr;
        if ((_curChatChannel == ChatChannel.World && !chatMgr.CanSendWorldMsg()) ||
            (_curChatChannel == ChatChannel.Gang && !Singleton<GameManager>.Instance.GangMgr.HasGang))
        {
            return;
        }

        // Duration in whole seconds, at least 1. For example, 400 ms rounds to 0 and is raised to
        // 1, and 2600 ms becomes 3.
        int second = Mathf.Max(1, MathUtil.RoundToInt(millisecond/1000f));
        string json = chatMgr.GetVoiceJsonContent(voiceUrl, voiceText, second);
        if (_curChatChannel == ChatChannel.World)
        {
            chatMgr.ReqSendWorldMsg(json, ChatContentType.Voice);
        }
        else if (_curChatChannel == ChatChannel.Gang)
        {
            chatMgr.ReqSendGangMsg(json, ChatContentType.Voice);
        }
        else if (_curChatChannel == ChatChannel.Whisper)
        {
            // Uses the name captured in OnStartRecord rather than the current field value.
            chatMgr.ReqSendWhisperMsg(_voiceMsgToPlayerName, json, ChatContentType.Voice);
        }
    }

    private void StopRecord()
    {
        if (_stopRecordTimer != null)
        {
            _stopRecordTimer.Cancel();
            _stopRecordTimer = null;
        }
        recordPanel.Close();
        // This stop time starts the cooldown measured in OnSetRecordValid.
        _stopRecordTime = Time.unscaledTime;
    }

    /// <summary>
    /// When recording becomes valid too soon after the last stop, enabling waits for the rest of
    /// the gap. For example, stopping 1.5 s ago with recordMinIntervalSecond 3 schedules
    /// OpenCanRecord in 1.5 s. Invalid disables recording at once.
    /// </summary>
    private void OnSetRecordValid(bool isValid)
    {
        if (isValid)
        {
            float currTime = Time.unscaledTime;
            float usedIntervalTime = currTime - _stopRecordTime;
            if (usedIntervalTime < recordMinIntervalSecond)
            {
                if (_intervalRecordTimer != null)
                {
                    _intervalRecordTimer.Cancel();
                    _intervalRecordTimer = null;
                }
                _intervalRecordTimer = Singleton<TimerEventMgr>.Instance.Add(recordMinIntervalSecond - usedIntervalTime,
                                                                      OpenCanRecord, TimeType.Unscaled);
            }
            else
            {
                _canRecord = true;
                recordEntranceBtn.isEnabled = true;
            }
        }
        else
        {
            _canRecord = false;
            recordEntranceBtn.isEnabled = false;
        }
    }

    /// <summary>
    /// Timer callback; it clears its own handle before enabling recording and the entrance button.
    /// </summary>
    private void OpenCanRecord()
    {
        if (_intervalRecordTimer != null)
        {
            _intervalRecordTimer.Cancel();
            _intervalRecordTimer = null;
        }
        _canRecord = true;
        recordEntranceBtn.isEnabled = true;
    }
}
