/*
 * Shows the lock object while the given level is below config.BreachLevel, and replays the unlock
 * effect when the caller flags a breach.
 */
using UnityEngine;

/// <summary>
/// 装备进阶开启的技能：装备等级没到本阶的进阶等级时锁着，刚进阶时播放解锁特效
/// </summary>
public class SkillLockState : MonoBehaviour
{
    public GameObject lockObj;
    public OneTimeEffect unlockEffect;

    void Awake()
    {
        if (lockObj == null || unlockEffect == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SkillLockState bind error");
            }
        }
    }

    public void UpdateInfo(EquipmentBreachConfig config, int level, bool isBreach)
    {
        // With BreachLevel 10, level 9 shows the lock and level 10 hides it.
        lockObj.SetActive(level < config.BreachLevel);
        if (isBreach)
        {
            unlockEffect.ForcePlayEffect();
        }
    }
}
