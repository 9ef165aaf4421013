using System.Collections.Generic;

/// <summary>
/// 入帮与建帮：可加入的帮派列表、搜索结果、当前选中(申请)的帮派，登出时清空。
/// 列表、搜索、申请、建帮、验名都要问服务器，项目里还没有这些 socket 消息，所以数据在服务器发来之前一直为空，
/// 请求发不出去时 ApplyJoinGang 返回 false。
/// </summary>
public class GangJoinMgr
{
    public enum CreateGangResult
    {
        OK,
        SoulNotEnough, //灵魂不足
    }

    public enum CheckGangNameResult
    {
        OK,
        GangNameTooShort, //名字为空
        HasTabooWords,    //含有屏蔽字(屏蔽字由服务器检查)
    }

    private List<GangInfo> _joinableGangList = new List<GangInfo>();
    private GangInfo _curSelectedGang;

    public event Callback OnJoinableGangInfoListChangeEvent;                 // 可加入帮派列表变化
    public event Callback<GangInfo> OnJoinableGangInfoChangedEvent;          // 列表中某个帮派变化(如已申请)
    public event Callback<GangInfo> OnJoinableGangSearchResultEvent;         // 按 id 搜索的结果，null 为没有
    public event Callback<GangOperationResult> OnJoinGangResultEvent;        // 申请/加入的结果
    public event Callback<GangOperationResult> OnCreateGangResultEvent;      // 建帮的结果
    public event Callback<GangOperationResult> OnCheckGangNameResultEvent;   // 服务器验名的结果

    public List<GangInfo> JoinableGangList { get { return _joinableGangList; } }

    /// <summary>最近一次申请加入的帮派</summary>
    public GangInfo CurSelectedGang { get { return _curSelectedGang; } }

    public GangInfo GetJoinableGangInfo(long gangId)
    {
        for (int i = 0; i < _joinableGangList.Count; i++)
        {
            if (_joinableGangList[i].GangId == gangId)
            {
                return _joinableGangList[i];
            }
        }
        return null;
    }

    /// <summary>向服务器要可加入的帮派列表(项目里没有这条消息)</summary>
    public void RequestJoinableGangList()
    {
    }

    /// <summary>向服务器按帮派 id 搜索(项目里没有这条消息)</summary>
    public void ReqJoinableGangInfoById(long gangId)
    {
    }

    /// <summary>申请加入帮派，请求发出时返回 true</summary>
    public bool ApplyJoinGang(long gangId)
    {
        if (Singleton<GameManager>.Instance.GangMgr.HasGang)
        {
            return false;
        }

        _curSelectedGang = GetJoinableGangInfo(gangId);
        if (_curSelectedGang == null)
        {
            // 从聊天链接等列表外的地方申请
            _curSelectedGang = new GangInfo();
            _curSelectedGang.GangId = gangId;
        }
        // 项目里没有申请入帮的 socket 消息，请求发不出去
        return false;
    }

    public CreateGangResult CanCreateGang()
    {
        GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < gangSetting.CreateSoul)
        {
            return CreateGangResult.SoulNotEnough;
        }
        return CreateGangResult.OK;
    }

    /// <summary>本地检查帮派名字；通过后由服务器验名(项目里没有这条消息)，结果在 OnCheckGangNameResultEvent</summary>
    public CheckGangNameResult CheckGangName(string gangName)
    {
        if (string.IsNullOrEmpty(gangName) || gangName.Trim().Length == 0)
        {
            return CheckGangNameResult.GangNameTooShort;
        }
        return CheckGangNameResult.OK;
    }

    /// <summary>建帮(项目里没有这条消息)，结果在 OnCreateGangResultEvent</summary>
    public void CreateGang(int flagId, string gangName)
    {
    }

    /// <summary>帮派成员的离线时间文字，与好友的一样</summary>
    public static string GetGangOffLineTime(long seconds)
    {
        return FriendMgr.GetPlayerOffLineTime(seconds);
    }

    public void OnLogout()
    {
        _joinableGangList.Clear();
        _curSelectedGang = null;
    }
}
