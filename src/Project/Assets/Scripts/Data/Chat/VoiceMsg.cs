/// <summary>
/// 语音消息
/// </summary>
public class VoiceMsg
{
    public string url;
    public string text;
    public int second;
}
