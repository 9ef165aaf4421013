/// <summary>
/// 帮派战中一个帮派的概况：服务器名、帮派名、等级，是否轮空(幸运帮派)，是否报名成功
/// </summary>
public class GangBattleGangBaseInfo
{
    /// <summary>
    /// The fields are public and filled in place by GangBattleMgr; the properties below only read
    /// serverName, gangName and gangLevel.
    /// </summary>
    public string serverName = string.Empty;
    public string gangName = string.Empty;
    public int gangLevel;
    public bool isLuckyGang;
    public bool isGangApplySuccess;

    public string ServerName { get { return serverName; } }
    public string GangName { get { return gangName; } }
    public int GangLevel { get { return gangLevel; } }
}
