/// <summary>
/// 跟随物的类型：跟随角色移动的仆从(Follow)，挂在角色身后的匕首(Knife，亦写作 KNIFE)。
/// </summary>
public enum ActorFollowType
{
    Follow,
    Knife,
    KNIFE = Knife,
}
