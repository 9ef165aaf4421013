/// <summary>
/// 聊天消息的类型：世界、帮派、私聊、公告
/// </summary>
public enum ChatMsgType
{
    World,
    Gang,
    Whisper,
    Announcement,
}
