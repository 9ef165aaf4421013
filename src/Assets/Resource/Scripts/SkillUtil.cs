/*
 * Builds SkillInstance objects from the skill table and keeps released ones on a stack for reuse.
 * CreateInstance pops a pooled instance when there is one and lets Init reset its id, cost,
 * cooldown and state. A caller must stop using an instance once it has been handed to
 * ReleaseInstance, because it may be handed out again.
 */
using System.Collections.Generic;

/// <summary>
/// 主动技能实例的创建与回收：按技能表(SkillConfig，以技能 id 查)填技能槽、耗蓝和冷却，
/// 回收的实例放回池中复用。
/// </summary>
public static class SkillUtil {

    private static readonly Stack<SkillInstance> _pool = new Stack<SkillInstance>();

    public static SkillInstance CreateInstance(Camp camp, Skill skill) {
        SkillConfig config = Singleton<ConfigManager>.Instance.Skill.GetConfigById(skill.id);
        if (config == null) {
            // An unknown skill id yields null and takes nothing from the pool.
            return null;
        }

        SkillInstance instance = _pool.Count > 0 ? _pool.Pop() : new SkillInstance();
        // 技能表没有附加韧性一列，释放技能时不附加韧性
        instance.Init(skill.id, config.Slot, config.Cost, config.Cd, skill.enhanceFactor, 0f);
        return instance;
    }

    public static void ReleaseInstance(SkillInstance instance) {
        if (instance == null) {
            return;
        }
        _pool.Push(instance);
    }

    /// <summary>
    /// 技能附带的被动技能；技能表(SkillConfig)没有这一列，技能都不附带被动技能，返回 null
    /// </summary>
    public static PassiveSkillConfig[] GetSkillPassiveSkillList(int skillId) {
        return null;
    }
}
