/*
 * Holds one resonance group: its members, a total level summed from member levels, and a buff
 * level made of that sum plus a bonus from the group's threshold table. A member level-up enters
 * through OnSoulResonanceUp, which recomputes both values and adds or raises the group buff in the
 * global buff manager. The description text depends on whether the buff level is above 0, and the
 * reset zeroes the totals and each member's Level and IsEnable.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoulResonanceGroupInfo
{ 
    private int _id;

    private int _level;

    private int _buffLevel;

    /// <summary>
    /// List passed in by the constructor; the reset writes to these member objects directly.
    /// </summary>
    private List<SoulResonance> _soulResonanceList;

    public SoulResonanceGroupInfo(int id, List<SoulResonance> soulResonanceList)
    {
        _id = id;
        _soulResonanceList = soulResonanceList;
    }

    public void OnSoulResonanceUp(int soulResonanceId)
    {
        bool isGroupMember = false;
        for (int i = 0; i < _soulResonanceList.Count; i++)
        {
            // Only a member whose SkillId matches triggers a recompute; other ids are ignored.
            if (_soulResonanceList[i].SkillId == soulResonanceId)
            {
                isGroupMember = true;
                break;
            }
        }

        if (!isGroupMember)
        {
            return;
        }

        UpdateLevelAndBuff();
    }

    public void UpdateLevelAndBuff()
    {
        // Recomputed from scratch on each call, so repeated calls give the same total.
        _level = 0;
        for (int i = 0; i < _soulResonanceList.Count; i++)
        {
            _level += _soulResonanceList[i].Level;
        }

        SoulResonanceGroupConfig config = Singleton<ConfigManager>.Instance.SoulResonanceGroupConfig.GetConfigById(_id);
        ResonanceGroupLevel[] arr = config.ResonanceGroupLevel;
        int buffLevel = 0;

        // Keeps the bonus of the last threshold reached and stops at the first one not reached, so
        // it assumes ascending skillLevel; e.g. member levels 2 and 3 sum to 5, thresholds 3→1 and
        // 6→2 give bonus 1, and _buffLevel is 6.
        for (int i = 0; i < arr.Length; i++)
        {
            if (_level >= arr[i].skillLevel)
            {
                buffLevel = arr[i].buffLevel;
            }
            else
            {
                break;
            }
        }

        _buffLevel = _level + buffLevel;
        // At 0 the buff manager is not called; above 0 an existing buff is raised to the new
        // level, otherwise it is added.
        if (_buffLevel > 0)
        {
            GlobalBuffManager buffMgr = Singleton<GameManager>.Instance.BuffMgr;
            if (buffMgr.HasBuff(config.ResonanceGroupBuff))
            {
                buffMgr.BuffLevelUp(config.ResonanceGroupBuff, _buffLevel);
            }
            else
            {
                buffMgr.AddBuff(config.ResonanceGroupBuff, _buffLevel);
            }
        }
    }

    public int Id
    {
        get { return _id; }
    }

    public int Level
    {
        get { return _level; }
    }

    public List<SoulResonance> SoulResonanceList
    {
        get { return _soulResonanceList; }
    }

    public string GetSoulResonanceGroupDesc()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        SoulResonanceGroupConfig config = configMgr.SoulResonanceGroupConfig.GetConfigById(_id);
        // Above 0 the localized template is filled with the buff's attribute text at that level; a
        // missing buff config yields an empty string.
        if (_buffLevel > 0)
        {
            SystemBuffConfig buffConfig = configMgr.SystemBuff.GetConfigById(config.ResonanceGroupBuff);
            if (buffConfig != null)
            {
                return string.Format(LanUtil.GetLanStr(config.Desc), buffConfig.GetBuffAttributeDesc(_buffLevel));
            }
            else
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("not exist system buff：" + config.ResonanceGroupBuff);
                }
                return string.Empty;
            }
        }
        else
        {
            return LanUtil.GetLanStr(config.InitializeDesc);
        }
    }

    // 换阵容时调用。换阵容时把之前的加成去掉，重新从0去算
    public void ResetSoulResonanceGroupInfo()
    {
        // 阵容整体等级归0
        _level = 0;

        // 对应buff等级归0
        _buffLevel = 0;

        // Only fields are zeroed here; the buff manager is not called, and the totals stay 0 until
        // UpdateLevelAndBuff runs again.
        for (int i = 0; i < _soulResonanceList.Count; i++)
        {
            SoulResonance temp = _soulResonanceList[i];
            temp.Level = 0;
            temp.IsEnable = 0;
        }
    }
}
