/*
 * Holds the pending join requests for the player's gang and relays the outcome of handling them as
 * events. GangManager feeds the list in through OnApplyerList and operation results through
 * OnDealApplyResult. DealApplyer only sends the request, and its reply comes back along that same
 * path. OnLogout drops both caches.
 */
using System.Collections.Generic;

/// <summary>
/// 入帮申请：申请者列表、申请者详情(按玩家 id 缓存)、帮主批准/拒绝申请，登出时清空。
/// 申请者列表由服务器发给能处理申请的成员(GangManager 收到后交给这里)；处理申请问服务器。
/// 申请者详情要另问服务器，项目里没有这条消息，所以详情一直为空。
/// </summary>
public class GangApplyerMgr
{
    private List<GangApplyerInfo> _applyerInfoList = new List<GangApplyerInfo>();
    private Dictionary<long, ApplyerDetail> _applyerDetailDic = new Dictionary<long, ApplyerDetail>();

    public event Callback<GangOperationResult, long> OnDealApplyResultEvent;   // 处理申请的结果(结果, 帮派 id)
    public event Callback OnApplyerListChangeEvent;                           // 申请者列表变化
    public event Callback<long> ApplyerDetailUpdateEvent;                     // 某个申请者的详情到达(玩家 id)

    public List<GangApplyerInfo> ApplyerInfoList { get { return _applyerInfoList; } }

    /// <summary>已缓存的申请者详情，没有时为 null(详情要向服务器要，项目里没有这条消息)</summary>
    public ApplyerDetail GetApplyerDetail(long playerId)
    {
        ApplyerDetail detail = null;
        _applyerDetailDic.TryGetValue(playerId, out detail);
        return detail;
    }

    /// <summary>批准或拒绝申请，playerId 为 -1 时处理全部申请，结果在 OnDealApplyResultEvent</summary>
    public void DealApplyer(bool isApproved, long playerId)
    {
        ReqGangDealApplyMessage req = new ReqGangDealApplyMessage();
        req.Approved = isApproved ? 1 : 0;
        req.PlayerId = playerId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    public void OnApplyerList(List<GangApplyerInfo> applyerList)
    {
        // The received list is stored as is, so ApplyerInfoList hands callers that same list
        // object. Logout assigns a new empty list instead of clearing it, so a list a caller
        // already holds keeps its old entries.
        _applyerInfoList = applyerList;
        if (OnApplyerListChangeEvent != null)
        {
            OnApplyerListChangeEvent();
        }
    }

    public void OnDealApplyResult(GangOperationResult result, long gangId)
    {
        if (OnDealApplyResultEvent != null)
        {
            OnDealApplyResultEvent(result, gangId);
        }
    }

    public void OnLogout()
    {
        _applyerInfoList = new List<GangApplyerInfo>();
        _applyerDetailDic.Clear();
    }
}
