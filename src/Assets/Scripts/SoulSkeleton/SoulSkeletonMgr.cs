/*
 * Tells whether a skill id appears as Skillid in any row of the skeleton skills config. It scans
 * the whole list on every call.
 */
using System.Collections.Generic;

/// <summary>
/// 灵骸：灵骸技能为灵骸技能配置(SpiritSkeletonSkillsConfig)中列出的被动技能
/// </summary>
public static class SoulSkeletonMgr
{
    public static bool IsSkeletonSkill(int skillId)
    {
        List<SpiritSkeletonSkillsConfig> configList = Singleton<ConfigManager>.Instance.SkeletonSkillsConfig.ConfigList;
        // An empty list or a list with no match falls through to false.
        for (int i = 0; i < configList.Count; i++)
        {
            if (configList[i].Skillid == skillId)
            {
                return true;
            }
        }
        return false;
    }
}
