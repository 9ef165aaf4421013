/// <summary>
/// 颜色配置(ColorConfig)中有名字的颜色 id
/// </summary>
public enum ColorEnum
{
    SilverWhite = ColorConfig.RANK_OTHER_COLOR,     //排行榜中别人的底色
    GreenYellow = ColorConfig.RANK_SELF_COLOR,      //排行榜中自己的底色
}
