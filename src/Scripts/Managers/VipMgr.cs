using System.Collections.Generic;

/// <summary>
/// VIP 特权：按特权 id 给出玩家当前的特权(PrivilegeInfo)，特权变化时发出 OnVipPrivilegeChangeEvent。
/// 特权只来自服务器；树中没有 VIP 的消息(特权类型表、VIP 表也只有 id)，所以所有特权都未开启。登出时清空。
/// 玩家的 VIP 等级变化时发出 OnVipBaseInfoChangeEvent(VipAttributeType.Level)。
/// </summary>
public class VipMgr : GameSystem
{
    [System.Flags]
    public enum VipAttributeType
    {
        Level = 1,
    }

    private Dictionary<PrivilegeID, PrivilegeInfo> _privilegeDic = new Dictionary<PrivilegeID, PrivilegeInfo>();

    private PrivilegeInfo _invalidPrivilegeInfo = new PrivilegeInfo(0);

    public event Callback OnVipPrivilegeChangeEvent;
    public event Callback<VipAttributeType> OnVipBaseInfoChangeEvent;

    /// <summary>当前 VIP 等级(主角玩家信息里的 VipLevel)</summary>
    public int CurVipLv
    {
        get { return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.VipLevel; }
    }

    /// <summary>没有对应特权时用的特权信息(不开启)</summary>
    public PrivilegeInfo InvalidPrivilegeInfo
    {
        get { return _invalidPrivilegeInfo; }
    }

    public override void Init()
    {
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    public override void Destroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (type == PlayerAttributeType.VipLevel && OnVipBaseInfoChangeEvent != null)
        {
            OnVipBaseInfoChangeEvent(VipAttributeType.Level);
        }
    }

    public override void OnLogout()
    {
        _privilegeDic.Clear();
    }

    public PrivilegeInfo GetVipInfo(PrivilegeID id)
    {
        PrivilegeInfo info = null;
        if (!_privilegeDic.TryGetValue(id, out info))
        {
            info = new PrivilegeInfo(0);
            _privilegeDic.Add(id, info);
        }
        return info;
    }
}
