/*
 * Client-side chat hub: the constructor subscribes to server chat, announcement, silence and
 * relationship messages, and each one becomes formatted ChatMsg entries in four capped per-channel
 * lists, with events raised so views can redraw. Outgoing world, gang, whisper and GM requests are
 * built here and sent through the network singleton. Player names and other links are embedded as
 * [url=json] markup, using JSON settings whose binder accepts only ChatLink types and VoiceMsg,
 * and GoLink turns clicked markup back into a cached ChatLink. Messages from other players also
 * feed a preview queue and a new-message flag, and announcements can be queued for rolling display
 * by priority. Init reads the message cap from config, and Destroy removes the handlers that the
 * constructor and Init added.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System;
using System.Runtime.Serialization;
using UnityEngine;
using Newtonsoft.Json;

public class ChatMgr : GameSystem
{
    private bool _hasNewMsgNotice = false;
    private JsonSerializerSettings _chatJsonSetting;
    /// <summary>
    /// Cache of parsed links keyed by their JSON url. _linkUrlList records insertion order so
    /// GoLink can evict the oldest entry once MAX_LINK_COUNT is reached.
    /// </summary>
    private Dictionary<string, ChatLink> _chatLinkDic;
    private List<string> _linkUrlList;
    /// <summary>
    /// One PlayerLink instance reused for every incoming message. Its fields are overwritten and
    /// then serialized at once, so the JSON string, not the object, carries each message's player.
    /// </summary>
    private PlayerLink _defaultPlayerLink;
    private const int MAX_LINK_COUNT = 30;

    /// <summary>
    /// Four history lists, one per inner channel. World messages go to both World and
    /// WorldAndAnnouncement, while announcements go only to WorldAndAnnouncement, so the
    /// announcement filter can pick a list without rebuilding it.
    /// </summary>
    private Dictionary<ChatInnerChannel, List<ChatMsg>> _chatMsgDic;
    private List<PreviewChat> _previewList = new List<PreviewChat>();
    private List<RollingAnnouncement> _rollingAnnouncementList;
    private bool _hasPreviewInfo = false;        
    private Regex _gmReg;
    /// <summary>
    /// Fallback cap per channel list. Init replaces it with GlobalSetting.MessageAmount.
    /// </summary>
    private int _maxMsgCount = 100; //最大消息量

    private TimerEvent _silenceTimer; //禁言定时器

    private bool _isFilterAnnoucement = false; //是否过滤公告

    /// <summary>
    /// Cached result of the FreeWorldSpeak VIP privilege, refreshed by UpdateFreeSendWorldMsgState.
    /// </summary>
    private bool _isFreeSendWorldMsg = false; //是否可以免费发世界聊天
    private List<int> _emojiIdList = new List<int>();

    public ChatMgr()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResAnnouncementIMMessage += OnResAnnouncementIMMsg;
        protocol.OnResSendPrivateChatMessage += OnResWhisperMsg;
        protocol.OnResSendGangMessage += OnResGangMsg;
        protocol.OnResSendWorldMessage += OnResWorldMsg;
        protocol.OnResSilenceMessage += OnResSilenceMsg;
        protocol.OnResGMAnnouncementIMMessage += OnResGMAnnouncementIMMsg;
        protocol.OnResServerAnnouncementsMessage += OnResServerAnnouncementsMsg;
        protocol.OnResRelationshipPlayerNoticeMessage += OnResRelationshipPlayerNoticeMsg;

        _chatJsonSetting = new JsonSerializerSettings();
        // Writing type names lets one JSON string deserialize back to the right ChatLink subclass
        // or VoiceMsg. ChatTypeBinder limits which type names are accepted when reading.
        _chatJsonSetting.TypeNameHandling = TypeNameHandling.Objects;
        _chatJsonSetting.Binder = new ChatTypeBinder();
        _chatLinkDic = new Dictionary<string, ChatLink>();
        _linkUrlList = new List<string>();
        _defaultPlayerLink = new PlayerLink(0L, string.Empty);

        _chatMsgDic = new Dictionary<ChatInnerChannel, List<ChatMsg>>();
        // All four keys must be present, because later code indexes _chatMsgDic directly and a
        // missing key would throw KeyNotFoundException.
        _chatMsgDic.Add(ChatInnerChannel.WorldAndAnnouncement, new List<ChatMsg>());
        _chatMsgDic.Add(ChatInnerChannel.World, new List<ChatMsg>());
        _chatMsgDic.Add(ChatInnerChannel.Gang, new List<ChatMsg>());
        _chatMsgDic.Add(ChatInnerChannel.Whisper, new List<ChatMsg>());

        // Matches any string that starts with '&'. IsGmCommand uses it to tell GM commands from
        // normal chat text.
        _gmReg = new Regex("^&.*");
        _rollingAnnouncementList = new List<RollingAnnouncement>();
        _serverAnnouncement = new List<string>();
    }

    public event Callback<ChatChannel, ChatMsg> OnNewChatEvent;
    public event Callback OnNewMsgNoticeEvent;
    public event Callback<PlayerLink> OnSelectPlayerLinkEvent;
    public event Callback<string> OnSelectWhisperPlayerEvent;

    //RollingAnnouncement的优先级low的先出
    public event Callback OnNewRollingAnnouncementEvent;
    public event Callback OnFreeSendWorldMsgStateChangedEvent;
    public event Callback OnHasPreviewChatStateChangedEvent;

    public List<int> EmojiList
    {
        get
        {
            // Built on first access from the emoji resource config. If the config has no entries,
            // the list stays empty and is rebuilt on every access.
            if(_emojiIdList.Count == 0)
            {
                ResourceConfig cfg = ResourceConfig.GetResourceConfig(ResourceConfig.ResourceType.Emoji);
                List<ResourceConfig.Resource> emojiResList = cfg.configList;
                for (int i = 0; i < emojiResList.Count; ++i)
                {
                    _emojiIdList.Add(emojiResList[i].id);
                }
            }
            return _emojiIdList;
        }
    }

    public static bool IsValidEmojiId(int id)
    {
        // Goes through the GameManager singleton's ChatMgr, so it needs that instance to exist.
        List<int> emojiIdList = Singleton<GameManager>.Instance.ChatMgr.EmojiList;
        return emojiIdList.Contains(id);
    }

    public override void Destroy()
    {
        // Null checks allow Destroy to run during shutdown after the network or game manager
        // singletons are gone.
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = network.Protocol;
            protocol.OnResAnnouncementIMMessage -= OnResAnnouncementIMMsg;
            protocol.OnResSendPrivateChatMessage -= OnResWhisperMsg;
            protocol.OnResSendGangMessage -= OnResGangMsg;
            protocol.OnResSendWorldMessage -= OnResWorldMsg;
            protocol.OnResSilenceMessage -= OnResSilenceMsg;
            protocol.OnResGMAnnouncementIMMessage -= OnResGMAnnouncementIMMsg;
            protocol.OnResServerAnnouncementsMessage -= OnResServerAnnouncementsMsg;
            protocol.OnResRelationshipPlayerNoticeMessage -= OnResRelationshipPlayerNoticeMsg;
        }
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
            gameManager.GangMgr.OnQuitGangEvent -= OnQuitGang;
        }
    }

    public override void Init()
    {
        GlobalSetting globalSetting = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        // Sets the per-channel history cap that AddChatMsgToChannel compares against.
        _maxMsgCount = globalSetting.MessageAmount;

        GameManager gameManager = Singleton<GameManager>.Instance;

        gameManager.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
        gameManager.GangMgr.OnQuitGangEvent += OnQuitGang;
    }

    public override void OnLogin(bool isInit)
    {
        // Preview state is reset only on the initial login, not on later calls.
        if (!isInit)
        {
            return;
        }

        _previewList.Clear();
        _hasPreviewInfo = false;
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        //打开聊天系统
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Chat, true, 0);

        // Primes the free-world-chat flag without raising OnFreeSendWorldMsgStateChangedEvent.
        // Only later VIP changes notify listeners.
        UpdateFreeSendWorldMsgState();
    }

    public override void OnLogout()
    {
        // ForceClearPreviewChatList raises OnHasPreviewChatStateChangedEvent only if previews
        // existed.
        _serverAnnouncement.Clear();

        ForceClearPreviewChatList();

        //重登陆不清除
        if (!Singleton<GameManager>.Instance.IsReconnectLogin)
        {
            _rollingAnnouncementList.Clear();
            foreach(List<ChatMsg> chatList in _chatMsgDic.Values)
            {
                chatList.Clear();
            }
        }
    }

    /// <summary>
    /// VIP权限变化监听
    /// </summary>
    private void OnVipPrivilegeChange()
    {
        // Listeners are told only when the privilege actually flips, not on every VIP change.
        if (UpdateFreeSendWorldMsgState())
        {
            if (OnFreeSendWorldMsgStateChangedEvent != null)
            {
                OnFreeSendWorldMsgStateChangedEvent();
            }
        }
    }

    private void OnQuitGang(long gangId)
    {
        // Leaving the gang drops its chat history, so a later gang's view does not show old
        // messages.
        List<ChatMsg> chatList = _chatMsgDic[ChatInnerChannel.Gang];
        chatList.Clear();
    }

    /// <summary>
    /// 更新世界聊天免费不扣除说话费状态
    /// </summary>
    /// <returns><c>true</c>状态发生变化, <c>false</c>状态没有发生变化</returns>
    private bool UpdateFreeSendWorldMsgState()
    {
        bool state = _isFreeSendWorldMsg;
        PrivilegeInfo info = Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.FreeWorldSpeak);
        _isFreeSendWorldMsg = info.IsFunctionOpen();
        // Returns true when the privilege state differs from before, e.g. false before and open
        // now gives true.
        return !(state == _isFreeSendWorldMsg);
    }

    private void OnResServerAnnouncementsMsg(Message message)
    {
        ResServerAnnouncementsMessage msg = message as ResServerAnnouncementsMessage;
        // Replaces the whole list reference with what the message returns, so callers that kept
        // the old ServerAnnouncement list will not see the update.
        _serverAnnouncement = msg.GetContents();
    }

    /// <summary>
    /// 聊天系统提供给社交模块的消息接口
    /// </summary>
    /// <param name="message">Message.</param>
    private void OnResRelationshipPlayerNoticeMsg(Message message)
    {
        ResRelationshipPlayerNoticeMessage msg = message as ResRelationshipPlayerNoticeMessage;
        // Only an ADD_FRIEND notice with RelationControlType 1 produces a chat line. Every other
        // relationship notice is ignored here.
        if(msg.RelationType == RelationshipRequestType.ADD_FRIEND && msg.RelationControlType == 1)
        {
            // The localized template gets the other player's name as argument {0}.
            string allAgreeStr = string.Format(LanUtil.GetLanStr(129359), msg.FromPlayerName);
            //此处不放入预览栏， への方說每次添加好友都放入預覽欄內過多， 而且丟過來的內容又是偏向系統型的， 應該要歸類系統
            AddChatMsgToChannel(ChatInnerChannel.WorldAndAnnouncement, ChatMsgType.Whisper, SpeakerType.System, allAgreeStr);
        }
    }

    private void OnResGMAnnouncementIMMsg(Message message)
    {
        ResGMAnnouncementIMMessage msg = message as ResGMAnnouncementIMMessage;
        // Wraps the GM text in localized template 5005. The same string is used for both the chat
        // line and any rolling announcement.
        string content = string.Format(LanUtil.GetLanStr(5005), msg.Content);       
        //放入世界          
        AddChatMsgToChannel(ChatInnerChannel.WorldAndAnnouncement, ChatMsgType.Announcement, SpeakerType.System, content);
        //红点(世界/悄悄话)          
        if (msg.Prompting == 1 && !_isFilterAnnoucement)
        {
            // Raises the red dot only when the GM message asks for it and announcements are not
            // filtered.
            HasNewMsgNotice = true;
        }  
        // 滚动公告        
        if (msg.Socroll == 1)
        {
            AddRollingAnnouncement(content, msg.Priority);
        }
    }

    private void OnResAnnouncementIMMsg(Message message)
    {        
        ResAnnouncementIMMessage msg = message as ResAnnouncementIMMessage;
        ConfigManager configManager = Singleton<ConfigManager>.Instance;    
        // Unknown announcement ids are dropped without logging.
        AnnouncementConfig config = configManager.AnnouncementConfig.GetConfigById(msg.AnnouncementId);
        if (config == null)
        {
            return;
        }        
        // The server-sent parameters fill the placeholders of the configured localized template in
        // order.
        string content = string.Format(LanUtil.GetLanStr(config.AnnouncementContentID), msg.GetParameters().ToArray());
        //公告内容
        if (config.UseChannel == 0)
        {//世界/通告
            AddChatMsgToChannel(ChatInnerChannel.WorldAndAnnouncement, ChatMsgType.Announcement, SpeakerType.System, content);
            //红点
            if (config.PromptingMark == 1 && !_isFilterAnnoucement)
            {
                HasNewMsgNotice = true;
            }            
        }
        else
        {//帮派
            // Any UseChannel other than 0 goes to the gang channel. Its red dot ignores the
            // announcement filter.
            AddChatMsgToChannel(ChatInnerChannel.Gang, ChatMsgType.Gang, SpeakerType.System, content);
            //红点
            if (config.PromptingMark == 1)
            {
                HasNewMsgNotice = true;
            }            
        }
        //滚动公告        
        if (config.SocrollContent == 1)
        {
            AddRollingAnnouncement(content, config.Priority);
        }
    }

    /// <summary>
    /// 收到即时聊天消息
    /// </summary>
    /// <param name="message"></param>
    private void OnResWhisperMsg(Message msg)
    {
        ResSendPrivateChatMessage rs = msg as ResSendPrivateChatMessage;
        GameManager gameManager = Singleton<GameManager>.Instance;        
        // Whispers from blacklisted senders are dropped before anything is stored or shown.
        if(gameManager.FriendMgr.IsInRelationshipList(RelationshipType.BlackList, rs.FromPlayerId))
        {
            return;
        }

        long playerId = gameManager.MainPlayer.PlayerInfo.PlayerId;
        bool isSpeaker = rs.FromPlayerId == playerId;
        //根据角色名和角色Id，生成含超链接的Json
        string playerName = isSpeaker ? rs.ToPlayerName : rs.FromPlayerName;
        long playerId2 = isSpeaker ? rs.ToPlayerId : rs.FromPlayerId;
        
                        
        _defaultPlayerLink.PlayerName = playerName;
        _defaultPlayerLink.PlayerId = playerId2;
        string jsonLink = CreateChatLinkJson(playerName, true, _defaultPlayerLink);

        // Template 5003 is used for the player's own outgoing whisper and 5004 for received ones.
        // Both take the link as {0} and the text as {1}.
        string template = LanUtil.GetLanStr(isSpeaker ? 5003 : 5004);
        // 1 is used for the main player's own line and 2 for anyone else's.
        SpeakerType speakerType = (SpeakerType)(isSpeaker ? 1 : 2);
        AddChatMsg(ChatInnerChannel.Whisper, ChatMsgType.Whisper, (ChatContentType)rs.Type, speakerType, template, jsonLink, rs.Content);
        // Only received whispers create a preview entry and set the new-message flag. The player's
        // own echoed whisper does not.
        if (!isSpeaker)
        {
            string previewTemplate = LanUtil.GetLanStr(129357);
            AddPreviewChatInfo(ChatMsgType.Whisper, (ChatContentType)rs.Type, previewTemplate, jsonLink, rs.Content);

            HasNewMsgNotice = true;
        }
    }

    /// <summary>
    /// 收到帮会聊天消息
    /// </summary>
    /// <param name="message"></param>
    private void OnResGangMsg(Message msg)
    {
        ResSendGangMessage rs = msg as ResSendGangMessage;
        GameManager gameManager = Singleton<GameManager>.Instance;
        // Blacklisted senders are dropped before anything is stored or shown.
        if (gameManager.FriendMgr.IsInRelationshipList(RelationshipType.BlackList, rs.PlayerId))
        {
            return;
        }
        //根据角色名和角色Id，生成含超链接的Json
        _defaultPlayerLink.PlayerName = rs.PlayerName;
        _defaultPlayerLink.PlayerId = rs.PlayerId;
        string jsonLink = CreateChatLinkJson(rs.PlayerName, true, _defaultPlayerLink);
        
        // Speaker type is 1 when the gang message comes from the main player and 2 otherwise.
        SpeakerType speakerType = (SpeakerType)(rs.PlayerId == gameManager.MainPlayer.PlayerInfo.PlayerId ? 1 : 2);
        AddChatMsg(ChatInnerChannel.Gang, ChatMsgType.Gang, (ChatContentType)rs.Type, speakerType, LanUtil.GetLanStr(5002), jsonLink, rs.Content);
        // Only messages not sent by the main player produce a preview entry and raise the
        // new-message flag.
        if (speakerType == SpeakerType.OtherPlayer)
        {
            string previewTemplate = LanUtil.GetLanStr(129356);
            AddPreviewChatInfo(ChatMsgType.Gang, (ChatContentType)rs.Type, previewTemplate, jsonLink, rs.Content);

            HasNewMsgNotice = true;
        }
    }

    /// <summary>
    /// 收到世界聊天消息
    /// </summary>
    /// <param name="message"></param>
    private void OnResWorldMsg(Message msg)
    {
        ResSendWorldMessage rs = msg as ResSendWorldMessage;
        GameManager gameManager = Singleton<GameManager>.Instance;
        // Blacklisted senders are dropped before anything is stored or shown.
        if (gameManager.FriendMgr.IsInRelationshipList(RelationshipType.BlackList, rs.PlayerId))
        {
            return;
        }
        //根据角色名和角色Id，生成含超链接的Json
        _defaultPlayerLink.PlayerName = rs.PlayerName;
        _defaultPlayerLink.PlayerId = rs.PlayerId;
        string jsonLink = CreateChatLinkJson(rs.PlayerName, true, _defaultPlayerLink);
        
        SpeakerType speakerType = (SpeakerType)(rs.PlayerId == gameManager.MainPlayer.PlayerInfo.PlayerId ? 1 : 2);
        string template = LanUtil.GetLanStr(5001);
        // Stored twice so that both the filtered (World) and unfiltered (WorldAndAnnouncement)
        // views contain player messages. IsFilterOut lets only one of the two adds raise
        // OnNewChatEvent.
        AddChatMsg(ChatInnerChannel.World, ChatMsgType.World, (ChatContentType)rs.Type, speakerType, template, jsonLink, rs.Content);
        AddChatMsg(ChatInnerChannel.WorldAndAnnouncement, ChatMsgType.World, (ChatContentType)rs.Type, speakerType, template, jsonLink, rs.Content);
        // Only messages not sent by the main player produce a preview entry and raise the
        // new-message flag.
        if (speakerType == SpeakerType.OtherPlayer)
        {
            string previewTemplate = LanUtil.GetLanStr(129356);
            AddPreviewChatInfo(ChatMsgType.World, (ChatContentType)rs.Type, previewTemplate, jsonLink, rs.Content);

            HasNewMsgNotice = true;
        }
    }

    /// <summary>
    /// 收到被禁言消息
    /// </summary>
    /// <param name="message"></param>
    private void OnResSilenceMsg(Message message)
    {
        ResSilenceMessage msg = message as ResSilenceMessage;
        // Any running silence timer is cancelled first, so a new message replaces the old
        // countdown. A duration of 0 or less lifts the silence at once.
        if (_silenceTimer != null)
        {
            _silenceTimer.Cancel();
            _silenceTimer = null;
        }
        if (msg.SilenceDuration > 0)
        {
            // The duration is divided by 1000 and rounded up, e.g. 1500 becomes 2, and the timer
            // runs on unscaled time. When it fires, UnlockSilence clears _silenceTimer, which ends
            // IsSilence.
            _silenceTimer = Singleton<TimerEventMgr>.Instance.Add(Mathf.CeilToInt((float)msg.SilenceDuration / 1000), UnlockSilence, TimeType.Unscaled);
        }
    }

    /// <summary>
    /// 发送帮会聊天给服务端
    /// </summary>
    /// <param name="content">Content.</param>
    /// <param name="contentType">Content type.</param>
    public void ReqSendGangMsg(string content, ChatContentType contentType = ChatContentType.Text)
    {
        ReqSendGangMessage msg = new ReqSendGangMessage();
        msg.Content = content;
        msg.Type = (int)contentType;
        // Nothing is stored locally. The line appears only when the server echoes it back through
        // OnResGangMsg.
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// 发送即时聊天给服务端
    /// </summary>
    /// <param name="toPlayerName">To player name.</param>
    /// <param name="content">Content.</param>
    /// <param name="contentType">Content type.</param>
    public void ReqSendWhisperMsg(string toPlayerName, string content, ChatContentType contentType = ChatContentType.Text)
    {
        ReqSendPrivateChatMessage msg = new ReqSendPrivateChatMessage();
        msg.ToPlayerName = toPlayerName;
        msg.Content = content;
        msg.Type = (int)contentType;
        // The target is addressed by name. The echo in OnResWhisperMsg supplies the ids used for
        // the link.
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// 发送世界聊天给服务端
    /// </summary>
    /// <param name="content">Content.</param>
    /// <param name="contentType">Content type.</param>
    public void ReqSendWorldMsg(string content, ChatContentType contentType = ChatContentType.Text)
    {
        ReqSendWorldMessage msg = new ReqSendWorldMessage();
        msg.Content = content;
        msg.Type = (int)contentType;
        // No local copy is added. The sender's own line arrives through OnResWorldMsg.
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }    

    /// <summary>
    /// 发送世界聊天带参数给服务端
    /// </summary>
    /// <param name="content">Content.</param>
    /// <param name="param">param.</param>
    public void ReqSendWorldMsg(string content, List<string> param)
    {
        ReqSendWorldMessage msg = new ReqSendWorldMessage();
        msg.Content = content;
        // Format parameters travel separately from the content template. SendGangConveneMsg uses
        // this to pass the gang name and a link.
        msg.SetFormatParams(param);
        msg.Type = (int)ChatContentType.Text;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// 发送GM指令给服务端
    /// </summary>
    /// <param name="content"></param>
    public void ReqSendGMMsg(string content)
    {
        ReqPlayerGmMessage msg = new ReqPlayerGmMessage();
        msg.Command = content;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    public bool IsGmCommand(string content)
    {
        Match m = _gmReg.Match(content);
        // Any string starting with '&' gives a non-empty match and counts as a command, e.g.
        // "&help" or a lone "&". Anything else yields an empty match and returns false.
        return !string.IsNullOrEmpty(m.ToString());
    }

    //收到(服务器推送)聊天信息, 将msg加到拼接成聊天框的数据中, 投递至显示器
    private void AddChatMsg(ChatInnerChannel channel, ChatMsgType msgType, ChatContentType contentType, SpeakerType speakerType, string templateStr, string playerLink, string content)
    {
        string showContent = content;
        // Text content is formatted straight into the template as {1}.
        if (contentType == ChatContentType.Text)
        {
            showContent = string.Format(templateStr, playerLink, content);
            AddChatMsgToChannel(channel, msgType, speakerType, showContent, ChatContentType.Text);
        }
        else
        {
            // Non-text content is treated as a VoiceMsg JSON string. If it cannot be parsed the
            // message is dropped, and its transcription text fills {1}.
            VoiceMsg voice = GetVocieMsg(content);
            if (voice != null)
            {
                showContent = string.Format(templateStr, playerLink, voice.text);
                AddChatMsgToChannel(channel, msgType, speakerType, showContent, ChatContentType.Voice, voice.url, voice.second);
            }
        }
    }

    //判断是否屏蔽公告聊天信息
    private bool IsFilterOut(ChatInnerChannel channel)
    {
        // When the filter is on, WorldAndAnnouncement stays silent. When it is off, World stays
        // silent. This way each world message, stored in both lists, fires OnNewChatEvent exactly
        // once.
        if (channel == ChatInnerChannel.WorldAndAnnouncement && _isFilterAnnoucement)
        {
            return true;
        }
        if (channel == ChatInnerChannel.World && !_isFilterAnnoucement)
        {
            return true;
        }
        return false;
    }

    private void AddChatMsgToChannel (ChatInnerChannel channelType, ChatMsgType msgType, SpeakerType speakerType, string content, ChatContentType contentType = ChatContentType.Text, string voiceUrl = "", int second = 0)
    {
        List<ChatMsg> list = _chatMsgDic[channelType];
        ChatMsg chatMsg = null;
        // Once a list reaches the cap, the oldest ChatMsg object is taken off the front and
        // refilled, so the list keeps its size and no new object is allocated. For example, with a
        // cap of 100, the 101st message reuses the first message's object.
        bool isFullMsg = list.Count == _maxMsgCount;
        if (isFullMsg)
        {
            chatMsg = list[0];
            list.RemoveAt(0);
            chatMsg.ResetMsg(msgType, content, contentType, speakerType, voiceUrl, second);
        }
        else
        {
            chatMsg = new ChatMsg(msgType, content, contentType, speakerType, voiceUrl, second);
        }
        list.Add(chatMsg);
        // The message is stored even when filtered out. The filter only suppresses the event.
        if (OnNewChatEvent != null && !IsFilterOut(channelType))
        {            
            OnNewChatEvent(GetChatChannel(channelType), chatMsg);
        }
    }

    //获取聊天频道
    private static ChatChannel GetChatChannel(ChatInnerChannel channel)
    {
        switch (channel)
        {
            // Both inner world lists are reported to listeners as the single public World channel.
            case ChatInnerChannel.WorldAndAnnouncement:
            case ChatInnerChannel.World:
                return ChatChannel.World;
            case ChatInnerChannel.Gang:
                return ChatChannel.Gang;
            case ChatInnerChannel.Whisper:
                return ChatChannel.Whisper;
            default:
                return ChatChannel.World;
        }
        
    }

    /// <summary>
    /// 添加滚动公告
    /// </summary>
    /// <param name="content"></param>
    /// <param name="priority"></param>
    private void AddRollingAnnouncement(string content, int priority)
    {
        // Added unsorted. GetRollingAnnouncement picks the entry by priority when it is read.
        _rollingAnnouncementList.Add(new RollingAnnouncement(content, priority));
        if (OnNewRollingAnnouncementEvent != null)
        {
            OnNewRollingAnnouncementEvent();
        }       
    }

    /// <summary>
    /// 检查是否有消息要滚动, 没有滚动公告则返回NULL
    /// </summary>
    /// <returns></returns>
    public RollingAnnouncement GetRollingAnnouncement()
    {
        if (_rollingAnnouncementList.Count == 0)
        {
            return null;
        }
        //取出权限最低的
        int index = 0;
        // Takes the smallest priority value. Ties keep the earliest entry because the comparison
        // is strict, e.g. priorities [3, 1, 1] return index 1.
        RollingAnnouncement rollingAnnouncement = _rollingAnnouncementList[0];
        for (int i = 0; i < _rollingAnnouncementList.Count; ++i)
        {
            RollingAnnouncement ra = _rollingAnnouncementList[i];
            if (ra.priority < rollingAnnouncement.priority)
            {
                index = i;
                rollingAnnouncement = ra;
            }
        }
        // Each call removes the entry it returns, so every announcement is shown once.
        _rollingAnnouncementList.RemoveAt(index);
        return rollingAnnouncement;
    }

    /// <summary>
    /// 是否可包括说话费在内进行世界聊天
    /// </summary>
    /// <returns></returns>
    public bool CanSendWorldMsg()
    {
        //装备了免费说话的VIP特权卡
        if (_isFreeSendWorldMsg)
        {
            return true;
        }

        GlobalSetting globalSetting = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        GameManager gameManager = Singleton<GameManager>.Instance;
        //道具是否够
        if (gameManager.ItemMgr.GetItemCount(globalSetting.SpeakUseItem) >= 1)
        {
            return true;
        }
        //魂是否够
        return gameManager.MainPlayer.PlayerInfo.Soul >= globalSetting.SpeakConsume;
    }

    //根据链接中的字符串生成含超链接的文本字符串
    private string CreateChatLinkJson(string str, bool hasUnderLine, ChatLink chatLink)
    {
        // A null link gives an empty JSON string, and only the underline markup (or nothing) is
        // produced.
        string jsonStr = string.Empty;
        if (chatLink != null)
        {
            jsonStr = chatLink.GetJsonStr();
        }

        // Uses the shared global builder and clears it first. The returned string is a copy, so
        // later reuse of the builder does not change it.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        if (hasUnderLine)
        {
            if (!string.IsNullOrEmpty(jsonStr))
            {
                // For example, a player link yields "[url=<json>][u]Name[/u][/url]", and GoLink
                // later receives <json> as the url.
                sb.AppendFormat("[url={0}][u]{1}[/u][/url]", jsonStr, str);
            }
            else
            {
                sb.AppendFormat("[u]{0}[/u]", str);
            }
        }
        else
        {
            // Without underline and without JSON the result is an empty string.
            if (!string.IsNullOrEmpty(jsonStr))
            {
                sb.AppendFormat("[url={0}]{1}[/url]", jsonStr, str);
            }
        }
        return sb.ToString();
    }

    private VoiceMsg GetVocieMsg(string content)
    {
        // Deserialization goes through ChatTypeBinder, so a type name other than VoiceMsg or a
        // ChatLink type throws JsonSerializationException, which this method does not catch.
        VoiceMsg result = JsonConvert.DeserializeObject<VoiceMsg>(content, _chatJsonSetting);
        if (result == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("DeserializeObject VoiceMsg failed");
            }
            return null;
        }
        return result;
    }

    public void SelectPlayerLink(PlayerLink playerLink)
    {
        if (OnSelectPlayerLinkEvent != null)
        {
            OnSelectPlayerLinkEvent(playerLink);
        }
    }

    //选择玩家悄悄话
    public void SelectWhisperPlayer(string playerName)
    {
        // Null or empty names are ignored and no event is raised.
        if (!string.IsNullOrEmpty(playerName))
        {
            if (OnSelectWhisperPlayerEvent != null)
            {
                OnSelectWhisperPlayerEvent(playerName);
            }
        }
    }

    /// <summary>
    /// 发送帮派召集状(如果是队长,并且还拥有召集次数的话)
    /// </summary>
    public void SendGangConveneMsg()
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        // Requires membership, captain status and the ability to pay for world chat. Otherwise it
        // returns silently.
        if (!gangMgr.HasGang || !gangMgr.SelfIsCaptain() || !CanSendWorldMsg())
        {
            return;
        }
        GangInfo gangInfo = gangMgr.GangDetail.Info;
        JoinGangLink jgLink = new JoinGangLink(gangInfo.GangId, gangInfo.Name);
        string content1 = LanUtil.GetLanStr(5014);
        // Builds an underlined link from text 5014 that carries the gang's id and name.
        string content = CreateChatLinkJson(content1, true, jgLink);
        List<string> paramList = new List<string>();
        paramList.Add(gangInfo.Name);
        paramList.Add(content);
        // Template 5013 receives the gang name and the link markup as its format parameters, in
        // that order.
        ReqSendWorldMsg(LanUtil.GetLanStr(5013), paramList);
    }

    /// <summary>
    /// 解析Url，跳转
    /// </summary>
    /// <param name="url"></param>
    public void GoLink(string url)
    {
        ChatLink chatLink = null;
        // Cached links skip deserialization. The whole url string is the key.
        if (!_chatLinkDic.TryGetValue(url, out chatLink))
        {
            chatLink = JsonConvert.DeserializeObject<ChatLink>(url, _chatJsonSetting);
            if (chatLink != null)
            {
                // Evicts the oldest cached url once MAX_LINK_COUNT entries exist, keeping both
                // collections in step at 30 or fewer.
                if (_linkUrlList.Count == MAX_LINK_COUNT)
                {
                    string fristUrl = _linkUrlList[0];
                    _linkUrlList.RemoveAt(0);
                    _chatLinkDic.Remove(fristUrl);
                }
                _chatLinkDic.Add(url, chatLink);
                _linkUrlList.Add(url);
            }
        }
        // Urls that parse to null are neither cached nor acted on.
        if (chatLink != null)
        {
            chatLink.Link();
        }
    }


    public JsonSerializerSettings ChatJsonSetting
    {
        get
        {
            return _chatJsonSetting;
        }
    }

    public bool HasNewMsgNotice
    {
        get
        {
            return _hasNewMsgNotice;
        }
        set
        {
            // Only real changes act. Setting false empties the preview queue, and both directions
            // raise OnNewMsgNoticeEvent.
            if (_hasNewMsgNotice != value)
            {
                _hasNewMsgNotice = value;

                //清空了预览消息
                if (!_hasNewMsgNotice)
                {
                    ForceClearPreviewChatList();
                }
                
                if (OnNewMsgNoticeEvent != null)
                {
                    OnNewMsgNoticeEvent();
                }
            }
        }
    }

    /// <summary>
    /// 聊天系统对外提供的是否有新预览消息
    /// </summary>
    public bool HasPreviewInfo
    {
        get
        {
            return _hasPreviewInfo;
        }
        private set
        {
            // Listeners are notified only when the flag flips.
            if (_hasPreviewInfo == value)
            {
                return;
            }

            _hasPreviewInfo = value;
            //Preview 状态发生变化
            if (OnHasPreviewChatStateChangedEvent != null)
            {
                OnHasPreviewChatStateChangedEvent();
            }
        }
    }

    public List<ChatMsg> GetChatMsgList(ChatChannel channel)
    {
        // With the filter on, World returns the player-only list. Otherwise it returns the list
        // that also holds announcements.
        if (channel == ChatChannel.World)
        {
            if (_isFilterAnnoucement)
            {
                return _chatMsgDic[ChatInnerChannel.World];
            }
            return _chatMsgDic[ChatInnerChannel.WorldAndAnnouncement];
        }
        if (channel == ChatChannel.Gang)
        {
            return _chatMsgDic[ChatInnerChannel.Gang];
        }
        // Any channel other than World or Gang maps to the whisper list.
        return _chatMsgDic[ChatInnerChannel.Whisper];
    }

    public int MaxMsgCount
    {
        get
        {
            return _maxMsgCount;
        }
    }

    public bool IsSilence
    {
        get
        {
            return _silenceTimer != null;
        }
    }

    public float SilenceTime
    {
        get
        {
            // Remaining time comes from the timer's DurationLeft, or 0 when not silenced.
            return _silenceTimer != null ? _silenceTimer.DurationLeft : 0;
        }
    }

    public bool FreeWorldMsgStatus
    {
        get
        {
            return _isFreeSendWorldMsg;
        }
    }


    //收到服务公告
    private List<string> _serverAnnouncement;
    public List<string> ServerAnnouncement
    {
        get
        {
            return _serverAnnouncement;
        }
    }


    public bool IsFilterAnnouncement
    {
        get
        {
            return _isFilterAnnoucement;
        }
        set
        {
            // Changing the filter switches lists for GetChatMsgList and IsFilterOut immediately.
            // No event is raised, and stored messages are not moved.
            _isFilterAnnoucement = value;
        }
    }

    #region 语音信息相关

    //语音信息实体
    private VoiceMsg _voiceMsg;
    public string GetVoiceJsonContent(string voiceUrl, string voiceText, int second)
    {
        // One VoiceMsg instance is reused for every call. Only the returned JSON string keeps each
        // call's values.
        if (_voiceMsg == null)
        {
            _voiceMsg = new VoiceMsg();
        }

        _voiceMsg.url = voiceUrl;
        _voiceMsg.text = voiceText;
        _voiceMsg.second = second;
        // Serialized with the chat settings so the type name is written and GetVocieMsg can read
        // it back on receipt.
        return JsonConvert.SerializeObject(_voiceMsg, Formatting.None, Singleton<GameManager>.Instance.ChatMgr.ChatJsonSetting);
    }
    #endregion

    /// <summary>
    /// 解除禁言
    /// </summary>
    private void UnlockSilence()
    {
        _silenceTimer = null;
    }

    public PreviewChat GetPreviewChatInfo()
    {
        if (_previewList.Count == 0)
        {
            // An empty queue returns the type's default value. Callers should check HasPreviewInfo
            // first.
            return default(PreviewChat);
        }

        PreviewChat result = _previewList[0];
        _previewList.RemoveAt(0);
        // Dequeues from the front and updates the flag, which notifies listeners when the last
        // entry is taken.
        HasPreviewInfo = _previewList.Count > 0;
        return result;

    }

    private void AddPreviewChatInfo (ChatMsgType msgType, ChatContentType contentType, string previewTemplate, string playerLinkStr, string content)
    {
        PreviewChat previewChatInfo;
        previewChatInfo = new PreviewChat();
        previewChatInfo.msgType = msgType;

        if (contentType == ChatContentType.Text)
        {
            previewChatInfo.content = string.Format(previewTemplate, playerLinkStr, content);
        }
        else
        {
            // A voice payload that fails to parse still produces an entry, with content left
            // unset.
            VoiceMsg voice = GetVocieMsg(content);
            if (voice != null)
            {
                previewChatInfo.content = string.Format(previewTemplate, playerLinkStr, voice.text);
            }
        }
        _previewList.Add(previewChatInfo);
        // Sorted descending by msgType after every add, so higher message types come out first.
        // List.Sort is not stable, so order among equal types is not guaranteed.
        _previewList.Sort(SortPreviewInfo);
        HasPreviewInfo = _previewList.Count > 0;
    }

    private static int SortPreviewInfo(PreviewChat left, PreviewChat right)
    {
        // Compares right to left to get descending order.
        return right.msgType.CompareTo(left.msgType);
    }

    private void ForceClearPreviewChatList()
    {
        // Returns early on an empty list, so no state-change event fires needlessly.
        if (_previewList.Count == 0)
        {
            return;
        }

        _previewList.Clear();
        HasPreviewInfo = false;
    }    

    //聊天Json只允许解析聊天链接与语音消息类型
    private class ChatTypeBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type names are resolved only inside ChatLink's assembly. The assembly name from the
            // JSON is ignored.
            Type type = typeof(ChatLink).Assembly.GetType(typeName);
            // Rejects any type that is neither a ChatLink (or subclass) nor VoiceMsg, throwing
            // before Json.NET creates an instance.
            if (type == null || !(typeof(ChatLink).IsAssignableFrom(type) || type == typeof(VoiceMsg)))
            {
                throw new JsonSerializationException("Type not allowed in chat json: " + typeName);
            }
            return type;
        }

        // 写出的类型名是 BindToType 认得的类名
        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            // With the assembly left null, only the full type name is written, which is the form
            // BindToType looks up.
            assemblyName = null;
            typeName = serializedType.FullName;
        }
    }
}
