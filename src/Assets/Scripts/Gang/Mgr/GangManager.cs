using System.Collections.Generic;

/// <summary>
/// 帮派系统：玩家所在帮派的详情，登出时清空
/// </summary>
public class GangManager : GameSystem
{
    private GangDetailInfo _gangDetail = new GangDetailInfo();
    private GangJoinMgr _gangJoinMgr = new GangJoinMgr();
    private GangApplyerMgr _gangApplyerMgr = new GangApplyerMgr();
    private List<GangSupportCharacterInfo> _supportCharacterList = new List<GangSupportCharacterInfo>(); // 帮派成员设置为支援的角色
    private List<long> _usedSupportPlayerList = new List<long>(); // 已用过其支援角色的成员

    public GangDetailInfo GangDetail { get { return _gangDetail; } }
    public GangJoinMgr GangJoinMgr { get { return _gangJoinMgr; } }
    public GangApplyerMgr GangApplyerMgr { get { return _gangApplyerMgr; } }

    public event Callback<long> OnQuitGangEvent;     // 退出帮派(帮派 id)
    public event Callback OnSupportCharacterInfoChangedEvent;    // 支援角色列表整体改变
    public event Callback<SupportCharacterChangeType, long> OnSingleSupportCharacterChangedEvent;  // 一个成员的支援角色改变(成员 id)
    public event Callback OnSelfInfoChangedEvent;    // 自己在帮派中的信息改变
    public event Callback OnGangDetailChangeEvent;   // 帮派详情改变

    /// <summary>帮派成员设置为支援的角色(没有消息同步，留在客户端)</summary>
    public List<GangSupportCharacterInfo> SupportCharacterList { get { return _supportCharacterList; } }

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

    public GangMemberInfo GetGangMemberInfoByPlayerID(long playerId)
    {
        List<GangMemberInfo> members = _gangDetail.GetMembers();
        for (int i = 0; i < members.Count; i++)
        {
            if (members[i].PlayerId == playerId)
            {
                return members[i];
            }
        }
        return null;
    }

    public GangSupportCharacterInfo GetGangSupportCharacterInfo(long playerId)
    {
        for (int i = 0; i < _supportCharacterList.Count; i++)
        {
            if (_supportCharacterList[i].PlayerId == playerId)
            {
                return _supportCharacterList[i];
            }
        }
        return null;
    }

    /// <summary>是否已用过该成员的支援角色</summary>
    public bool IsUsedSupportPlayer(long playerId)
    {
        return _usedSupportPlayerList.Contains(playerId);
    }

    public override void OnLogout()
    {
        _gangDetail = new GangDetailInfo();
        if (OnGangDetailChangeEvent != null)
        {
            OnGangDetailChangeEvent();
        }
        _supportCharacterList.Clear();
        _usedSupportPlayerList.Clear();
        _gangJoinMgr.OnLogout();
        _gangApplyerMgr.OnLogout();
    }
}
