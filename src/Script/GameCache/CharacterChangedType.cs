/// <summary>
/// 武将信息的变化：解锁、升阶、超越成长(成长等级提升)。随 MainPlayer.OnCharacterInfoChangedEvent 发出。
/// </summary>
public enum CharacterChangedType
{
    Unlock,
    StageUp,
    ExceedGrowth,
}
