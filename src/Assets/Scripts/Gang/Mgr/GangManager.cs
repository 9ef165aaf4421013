using System.Collections.Generic;

/// <summary>
/// 帮派系统：玩家所在帮派的详情，登出时清空
/// </summary>
public class GangManager : GameSystem
{
    private GangDetailInfo _gangDetail = new GangDetailInfo();
    private GangJoinMgr _gangJoinMgr = new GangJoinMgr();
    private GangApplyerMgr _gangApplyerMgr = new GangApplyerMgr();

    public GangDetailInfo GangDetail { get { return _gangDetail; } }
    public GangJoinMgr GangJoinMgr { get { return _gangJoinMgr; } }
    public GangApplyerMgr GangApplyerMgr { get { return _gangApplyerMgr; } }

    public event Callback<long> OnQuitGangEvent;     // 退出帮派(帮派 id)

    public bool HasGang { get { return _gangDetail.Info != null && _gangDetail.Info.GangId > 0; } }

    /// <summary>自己是否是帮主(职位 1)</summary>
    public bool SelfIsCaptain()
    {
        if (!HasGang)
        {
            return false;
        }

        long selfId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        List<GangMemberInfo> members = _gangDetail.GetMembers();
        for (int i = 0; i < members.Count; i++)
        {
            if (members[i].PlayerId == selfId)
            {
                return members[i].Job == 1;
            }
        }
        return false;
    }

    public override void OnLogout()
    {
        _gangDetail = new GangDetailInfo();
        _gangJoinMgr.OnLogout();
        _gangApplyerMgr.OnLogout();
    }
}
