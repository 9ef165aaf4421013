/*
 * Keeps an in-memory list of passive skills looked up by id. Each add, level change and removal
 * that goes through is reported on OnPassiveSkillChangedEvent with the affected info object. The
 * list is cleared only on the initial login. Lookups are a linear scan through the static index
 * helper.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct PassiveSkillConfig
{
    public int id;
    public int level;

    public PassiveSkillConfig(int id, int level)
    {
        this.id = id;
        this.level = level;
    }
}


/// <summary>
/// A reference type, so a level change made in PassiveLevelUp is seen by anyone holding the same
/// instance, including event listeners.
/// </summary>
public class PassiveSkillInfo
{
    public int id;
    public int level;
    public int characterId;
}


public class SkillManger : GameSystem
{
    // 被动技能信息.
    private List<PassiveSkillInfo> _skillList = new List<PassiveSkillInfo>();
    public event Callback<PassiveSkillInfo, PassiveSkillUpdateType> OnPassiveSkillChangedEvent;

    public override void Destroy()
    {

    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        _skillList.Clear();
    }

    /// <summary>
    /// An id that already exists is rejected: the first entry is kept, no event is raised, and a
    /// warning appears only in debug builds.
    /// </summary>
    public void AddPassiveSkill(int id, int level, int characterId)
    {
        int index = GetPassiveSkillIndexById(_skillList, id);
        if (index != -1)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Passive skill: {0} is already exist!", id));
            }
            return;
        }
        PassiveSkillInfo skillInfo = new PassiveSkillInfo();
        skillInfo.id = id;
        skillInfo.level = level;
        skillInfo.characterId = characterId;
        _skillList.Add(skillInfo);
        if (OnPassiveSkillChangedEvent != null)
        {
            OnPassiveSkillChangedEvent(skillInfo, PassiveSkillUpdateType.Add);
        }
    }

    /// <summary>
    /// An unknown id, or a level equal to the current one, returns without an event. The level can
    /// also go down, since only equality is checked.
    /// </summary>
    public void PassiveLevelUp(int id, int level)
    {
        int index = GetPassiveSkillIndexById(_skillList, id);
        if (index < 0)
        {
            return;
        }

        PassiveSkillInfo info = _skillList[index];
        if (info.level == level)
        {
            return;
        }

        info.level = level;
        if (OnPassiveSkillChangedEvent != null)
        {
            OnPassiveSkillChangedEvent(info, PassiveSkillUpdateType.LevelUp);
        }
    }
    /// <summary>
    /// Listeners receive the info object after it has already left the list.
    /// </summary>
    public void RemovePassiveSkill(int id)
    {
        int index = GetPassiveSkillIndexById(_skillList, id);
        if (index < 0)
        {
            return;
        }
        PassiveSkillInfo info = _skillList[index];
        _skillList.RemoveAt(index);

        if (OnPassiveSkillChangedEvent != null)
        {
            OnPassiveSkillChangedEvent(info, PassiveSkillUpdateType.Remove);
        }

    }

    /// <summary>
    /// Returns the index of the first entry with a matching id, or -1. It is static, so any list
    /// can be searched.
    /// </summary>
    public static int GetPassiveSkillIndexById(List<PassiveSkillInfo> skillList, int id)
    {
        for (int i = 0; i < skillList.Count; i++)
        {
            PassiveSkillInfo info = skillList[i];
            if (info.id == id)
            {
                return i;
            }
        }
        return -1;
    }
}
