/// <summary>
/// ChatMgr 内部保存消息的频道：世界和公告一起、只有世界(过滤公告时显示)、帮派、私聊
/// </summary>
public enum ChatInnerChannel
{
    WorldAndAnnouncement,
    World,
    Gang,
    Whisper,
}
