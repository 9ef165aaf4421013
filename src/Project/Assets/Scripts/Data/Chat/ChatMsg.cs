/// <summary>
/// 聊天消息
/// </summary>
public class ChatMsg
{
    private ChatMsgType _msgType;
    private ChatContentType _contentType;
    private SpeakerType _speakerType;
    private string _content;

    /// <summary>
    /// The voice fields only matter for voice content; other messages keep the defaults of an empty
    /// string and 0.
    /// </summary>
    private string _voiceUrl;
    private int _voiceSecond;

    /// <param name="voiceUrl">if content type is Vocie, we need url</param>
    /// <param name="voiceSecond">if content type is Vocie, we need second</param>
    public ChatMsg(ChatMsgType msgType, string content, ChatContentType contentType, SpeakerType speakerType, string voiceUrl = "", int voiceSecond = 0)
    {
        // Arguments are stored as given, and nothing checks that voiceUrl or voiceSecond agree
        // with contentType.
        _msgType = msgType;
        _contentType = contentType;
        _content = content;

        _voiceUrl = voiceUrl;
        _voiceSecond = voiceSecond;

        _speakerType = speakerType;
    }

    /// <summary>
    /// 因为可能存在对象复用，故需要重置属性
    /// </summary>
    public void ResetMsg(ChatMsgType msgType, string content, ChatContentType contentType, SpeakerType speakerType, string voiceUrl = "", int voiceSecond = 0)
    {
        // ResetMsg assigns every field that the constructor assigns, so a reused instance carries
        // nothing over from its previous message; a new field must be set in both places.
        _msgType = msgType;
        _content = content;
        _contentType = contentType;

        _voiceUrl = voiceUrl;
        _voiceSecond = voiceSecond;

        _speakerType = speakerType;
    }
    
    /// <summary>
    /// The properties have no setters, so ResetMsg is the only way to change a message after
    /// construction.
    /// </summary>
    public ChatMsgType MsgType
    {
        get
        {
            return _msgType;
        }
    }

    public string Content
    {
        get
        {
            return _content;
        }
    }

    public ChatContentType ContentType
    {
        get
        {
            return _contentType;
        }
    }

    public string VoiceUrl
    {
        get
        {
            return _voiceUrl;
        }
    }

    public int VoiceSecond
    {
        get
        {
            return _voiceSecond;
        }
    }

    public SpeakerType SpeakerType
    {
        get
        {
            return _speakerType;
        }
    }
}
