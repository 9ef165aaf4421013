/*
 * Handles finding a gang, applying to one and creating one. Request methods send to the server,
 * and GangManager routes each reply into OnJoinableGangList, OnSearchResult or one of the result
 * handlers, which store what they need and raise the matching event. The joinable list and the
 * last search result are both lookup sources for GetJoinableGangInfo and ApplyJoinGang, so a gang
 * found only by search can still be applied to and marked. OnLogout drops the list, the search
 * result and the selection.
 */
using System.Collections.Generic;

/// <summary>
/// 入帮与建帮：可加入的帮派列表、搜索结果、当前选中(申请)的帮派，登出时清空。
/// 列表、搜索、申请、建帮、验名都问服务器，回复由 GangManager 收到后交给这里。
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

    /// <summary>
    /// Only the latest search result is kept; a search that found nothing sets it to null.
    /// </summary>
    private GangInfo _searchedGang;

    public List<GangInfo> JoinableGangList { get { return _joinableGangList; } }

    /// <summary>最近一次申请加入的帮派</summary>
    public GangInfo CurSelectedGang { get { return _curSelectedGang; } }

    public GangInfo GetJoinableGangInfo(long gangId)
    {
        // Looks in the joinable list first and falls back to the last search result, so a gang
        // present in both returns the list entry.
        for (int i = 0; i < _joinableGangList.Count; i++)
        {
            if (_joinableGangList[i].GangId == gangId)
            {
                return _joinableGangList[i];
            }
        }
        if (_searchedGang != null && _searchedGang.GangId == gangId)
        {
            return _searchedGang;
        }
        return null;
    }

    /// <summary>向服务器要可加入的帮派列表</summary>
    public void RequestJoinableGangList()
    {
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqGangJoinableListMessage(), false);
    }

    /// <summary>向服务器按帮派的查询 id(QueryId) 搜索，结果在 OnJoinableGangSearchResultEvent</summary>
    public void ReqJoinableGangInfoById(long gangId)
    {
        ReqGangSearchMessage req = new ReqGangSearchMessage();
        req.QueryId = gangId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    /// <summary>申请加入帮派，请求发出时返回 true</summary>
    public bool ApplyJoinGang(long gangId)
    {
        // A player already in a gang gets false, and no request is sent.
        if (Singleton<GameManager>.Instance.GangMgr.HasGang)
        {
            return false;
        }

        _curSelectedGang = GetJoinableGangInfo(gangId);
        if (_curSelectedGang == null && _searchedGang != null && _searchedGang.GangId == gangId)
        {
            _curSelectedGang = _searchedGang;
        }
        // A gang found in neither source still gets a selection holding only its id, so
        // CurSelectedGang is not null after an application is sent.
        if (_curSelectedGang == null)
        {
            // 从聊天链接等列表外的地方申请
            _curSelectedGang = new GangInfo();
            _curSelectedGang.GangId = gangId;
        }
        ReqGangApplyMessage req = new ReqGangApplyMessage();
        req.GangId = gangId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return true;
    }

    public CreateGangResult CanCreateGang()
    {
        GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;
        // Only soul is checked locally, against GangSetting.CreateSoul.
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < gangSetting.CreateSoul)
        {
            return CreateGangResult.SoulNotEnough;
        }
        return CreateGangResult.OK;
    }

    /// <summary>本地检查帮派名字；通过后由服务器验名，结果在 OnCheckGangNameResultEvent</summary>
    public CheckGangNameResult CheckGangName(string gangName)
    {
        // Null, empty and all-whitespace names are rejected before any request: "   " trims to
        // length 0 and returns GangNameTooShort.
        if (string.IsNullOrEmpty(gangName) || gangName.Trim().Length == 0)
        {
            return CheckGangNameResult.GangNameTooShort;
        }
        ReqGangVerifyNameMessage req = new ReqGangVerifyNameMessage();
        // The trimmed name is sent, so " abc " is verified as "abc". OK only means the request
        // went out; the verdict arrives as an event.
        req.Name = gangName.Trim();
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return CheckGangNameResult.OK;
    }

    /// <summary>建帮，结果在 OnCreateGangResultEvent</summary>
    public void CreateGang(int flagId, string gangName)
    {
        ReqCreateGangMessage req = new ReqCreateGangMessage();
        req.Flag = flagId;
        // Trimmed the same way as in CheckGangName, so the created name matches the verified one.
        req.Name = gangName.Trim();
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    public void OnJoinableGangList(List<GangInfo> gangList)
    {
        _joinableGangList = gangList;
        if (OnJoinableGangInfoListChangeEvent != null)
        {
            OnJoinableGangInfoListChangeEvent();
        }
    }

    public void OnSearchResult(GangInfo gangInfo)
    {
        _searchedGang = gangInfo;
        if (OnJoinableGangSearchResultEvent != null)
        {
            OnJoinableGangSearchResultEvent(gangInfo);
        }
    }

    /// <summary>申请的结果：成功时列表或搜索结果中的该帮派标为已申请</summary>
    public void OnApplyJoinResult(GangOperationResult result, long gangId)
    {
        GangInfo gangInfo = GetJoinableGangInfo(gangId);
        // Only gangs that need approval are marked as applied; for other gangs the result event
        // still fires, but nothing is stored.
        if (result == GangOperationResult.Success && gangInfo != null && gangInfo.ApplyFlag == (int)GangJoinNeedApplyFlag.Need)
        {
            gangInfo.Applyed = 1;
            // The per-gang event is raised only for joinable-list entries. A gang known only from
            // search is marked, but only the overall result event reports it.
            if (OnJoinableGangInfoChangedEvent != null && _joinableGangList.Contains(gangInfo))
            {
                OnJoinableGangInfoChangedEvent(gangInfo);
            }
        }
        if (OnJoinGangResultEvent != null)
        {
            OnJoinGangResultEvent(result);
        }
    }

    public void OnCreateGangResult(GangOperationResult result)
    {
        if (OnCreateGangResultEvent != null)
        {
            OnCreateGangResultEvent(result);
        }
    }

    public void OnCheckGangNameResult(GangOperationResult result)
    {
        if (OnCheckGangNameResultEvent != null)
        {
            OnCheckGangNameResultEvent(result);
        }
    }

    /// <summary>帮派成员的离线时间文字，与好友的一样</summary>
    public static string GetGangOffLineTime(long seconds)
    {
        return FriendMgr.GetPlayerOffLineTime(seconds);
    }

    public void OnLogout()
    {
        // A new list is assigned, so a list a caller already holds keeps its old entries.
        _joinableGangList = new List<GangInfo>();
        _curSelectedGang = null;
        _searchedGang = null;
    }
}
