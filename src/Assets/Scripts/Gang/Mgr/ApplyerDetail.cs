/// <summary>
/// 入帮申请者的详情(服务器发来的基础信息与角色列表)，由 GangApplyerMgr 按玩家 id 缓存
/// </summary>
public class ApplyerDetail
{
    public GangApplyerDetailInfo detailInfo;

    public ApplyerDetail(GangApplyerDetailInfo info)
    {
        detailInfo = info;
    }
}
