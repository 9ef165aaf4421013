/// <summary>
/// 聊天界面的频道：世界(含公告)、帮派、私聊
/// </summary>
public enum ChatChannel
{
    World,
    Gang,
    Whisper,
}
