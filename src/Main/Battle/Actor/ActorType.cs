/// <summary>
/// 角色类型：配置在角色表(Character)中的为角色，否则为怪物表(MonsterConfig)中的怪物。
/// </summary>
public enum ActorType
{
    Character,
    Monster,
}
