/// <summary>
/// 角色附加特效(灵魂压制皮肤等)的更新方式：挂上或移除。
/// </summary>
public enum ActorEffectUpdateMode
{
    Add,
    Remove,
}
