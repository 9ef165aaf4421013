/// <summary>
/// 一段对话，ConversationConfigs 从 ConversationConfig 文本(JSON: id -> Conversation)读入。
/// </summary>
public class Conversation
{
}
