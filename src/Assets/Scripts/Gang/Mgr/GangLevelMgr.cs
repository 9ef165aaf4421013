/*
 * Answers gang-level questions from the player's current gang detail and the GangLevelConfig
 * table, and relays level changes. Init hooks GangManager's attribute-change event, so GangManager
 * must exist when this Init runs. Only Level changes are passed on as OnGangLevelChangeEvent.
 * Experience and privilege lookups read the config on each call.
 */
using System.Collections.Generic;

/// <summary>
/// 帮派等级：自己帮派的等级与经验(帮派详情中)，各等级升级所需经验与特权(帮派等级表 GangLevelConfig)；
/// 帮派等级改变时发出 OnGangLevelChangeEvent
/// </summary>
public class GangLevelMgr : GameSystem
{
    public event Callback OnGangLevelChangeEvent;

    /// <summary>自己帮派的等级，没有帮派时为 0</summary>
    public int GangLevel
    {
        get { return Singleton<GameManager>.Instance.GangMgr.GangDetail.Level; }
    }

    /// <summary>帮派等级表中的最高等级</summary>
    public int MaxGangLevel
    {
        get
        {
            // Scans every row on each read; an empty table gives 0, which IsMaxLevel then treats
            // as already reached.
            int maxLevel = 0;
            List<GangLevelConfig> configList = Singleton<ConfigManager>.Instance.GangLevelConfig.GetConfigList();
            for (int i = 0; i < configList.Count; i++)
            {
                if (configList[i].GangLevel > maxLevel)
                {
                    maxLevel = configList[i].GangLevel;
                }
            }
            return maxLevel;
        }
    }

    public override void Init()
    {
        Singleton<GameManager>.Instance.GangMgr.OnGangAttributeChangeEvent += OnGangAttributeChange;
    }

    public override void Destroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.OnGangAttributeChangeEvent -= OnGangAttributeChange;
        }
    }

    public bool IsMaxLevel()
    {
        return GangLevel >= MaxGangLevel;
    }

    /// <summary>当前等级已有的经验(升级时服务器扣去升级所需的经验)</summary>
    public int GetCurExpBalance()
    {
        return Singleton<GameManager>.Instance.GangMgr.GangDetail.GangExp;
    }

    /// <summary>从 fromLevel 升到 toLevel 所需的经验：其间每一级升级所需经验之和</summary>
    public int GetRequireExpToUpgrade(int fromLevel, int toLevel)
    {
        GangLevelConfigs configs = Singleton<ConfigManager>.Instance.GangLevelConfig;
        int exp = 0;
        // Sums rows fromLevel through toLevel-1: going from 3 to 5 adds the GangLevelExp of rows 3
        // and 4. Missing rows add nothing, and fromLevel >= toLevel returns 0.
        for (int level = fromLevel; level < toLevel; level++)
        {
            GangLevelConfig config = configs.FindConfigById(level);
            if (config != null)
            {
                exp += config.GangLevelExp;
            }
        }
        return exp;
    }

    public int GetMaxGangMemberNum(int gangLevel)
    {
        return GetPrivilegeValue(gangLevel, PrivilegeID.MaxGangMemberNum);
    }

    /// <summary>帮派等级的一项特权值(GangLevelPower)，没有该特权时为 0</summary>
    public int GetPrivilegeValue(int gangLevel, PrivilegeID id)
    {
        GangLevelConfig config = Singleton<ConfigManager>.Instance.GangLevelConfig.FindConfigById(gangLevel);
        if (config == null || config.GangLevelPower == null)
        {
            return 0;
        }
        // Returns the value of the first entry whose id matches.
        for (int i = 0; i < config.GangLevelPower.Length; i++)
        {
            if (config.GangLevelPower[i].id == (int)id)
            {
                return config.GangLevelPower[i].value;
            }
        }
        return 0;
    }

    private void OnGangAttributeChange(GangAttribute type)
    {
        // Experience and build-point changes are ignored here.
        if (type == GangAttribute.Level && OnGangLevelChangeEvent != null)
        {
            OnGangLevelChangeEvent();
        }
    }
}
