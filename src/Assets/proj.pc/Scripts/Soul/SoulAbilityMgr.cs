using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 魂能(灵魂共鸣)系统: 各角色已激活的魂能(SoulAbilityInfo)
/// 没有消息同步魂能, 数据留在客户端, 登录时清空; 开始游戏时初始化完成(SoulAbilityInitFinishEvent)
/// </summary>
public class SoulAbilityMgr : GameSystem
{
    #region member
    /// <summary>
    /// 角色 id -> 已激活的魂能
    /// </summary>
    private Dictionary<int, List<SoulAbilityInfo>> _soulAbilityDic = new Dictionary<int, List<SoulAbilityInfo>>();
    #endregion

    #region Event
    public event Callback SoulAbilityInitFinishEvent;
    /// <summary>
    /// 角色 id, 魂能 id, 改变类型
    /// </summary>
    public event Callback<int, int, SoulAbilityChange> OnSoulAbilityChangeEvent;
    #endregion

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        _soulAbilityDic.Clear();
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        if (SoulAbilityInitFinishEvent != null)
        {
            SoulAbilityInitFinishEvent();
        }
    }

    /// <summary>
    /// 角色已激活的魂能, 没有时为 null
    /// </summary>
    public SoulAbilityInfo FindSoulAbilityInfo(int characterId, int soulAbilityId)
    {
        List<SoulAbilityInfo> infoList;
        if (!_soulAbilityDic.TryGetValue(characterId, out infoList))
        {
            return null;
        }
        for (int i = 0; i < infoList.Count; i++)
        {
            if (infoList[i].Id == soulAbilityId)
            {
                return infoList[i];
            }
        }
        return null;
    }

    public SoulAbilityInfo GetSoulAbilityInfo(int characterId, int soulAbilityId)
    {
        SoulAbilityInfo info = FindSoulAbilityInfo(characterId, soulAbilityId);
        if (info == null && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find soul ability {0} of character {1}.", soulAbilityId, characterId));
        }
        return info;
    }
}
