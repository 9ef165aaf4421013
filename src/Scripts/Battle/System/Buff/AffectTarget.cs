/// <summary>
/// 被动技能把 buff 加给谁
/// </summary>
public enum AffectTarget {
    /// <summary>
    /// Self is 0, so an unset target gives the buff to the owner.
    /// </summary>
    Self,       // 自己
    Sufferer,   // 被自己攻击的目标
    Attacker,   // 攻击自己的人
    Weakness,   // 己方最虚弱的角色
    Teammates,  // 己方全体
    AllEnemies, // 敌方全体
}
