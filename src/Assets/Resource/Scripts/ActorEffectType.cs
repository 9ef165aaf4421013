/// <summary>
/// 角色动作特效的播放方式：Normal 在特效节点处播放后留在原地，Followed 挂在特效节点下跟随角色，
/// Screen 挂在主摄像机下(屏幕特效)。
/// </summary>
public enum ActorEffectType {
    Normal,
    Followed,
    Screen,
}
