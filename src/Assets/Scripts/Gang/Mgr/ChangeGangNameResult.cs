/// <summary>
/// 帮派改名的结果：本地检查(GangManager.ChangeGangName)与服务器的回复(OnGangNameChangeEvent)
/// </summary>
public enum ChangeGangNameResult
{
    Success,
    NameTooShort,       //名字为空
    EqualCurGangName,   //与当前帮派名相同
    IllegalCharacter,   //含有屏蔽字或已被使用(服务器检查)
    NoChangeItem,       //没有改名道具
    NoLimit,            //不是帮主
}
