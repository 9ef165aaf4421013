/*
 * Holds one side of a battle lineup: a type, a list of FighterMin entries, a display name and
 * level, a soul skeleton stage and a soul resonance list. Setters either replace the fighters with
 * one entry or change only the name and level data. GetFighterPower sums the entries' power, and
 * DeepClone copies another group into this group's existing lists. The list properties return the
 * internal lists, so callers that change them change the group.
 */
using UnityEngine;
using System.Collections.Generic;

public class FighterGroup
{
    private FighterGroupType _groupType = FighterGroupType.None;
    private List<FighterMin> _fighterList = null;
    private string _groupName = string.Empty;
    private int _groupLevel = 0;
    private List<SoulResonance> _soulResonanceList = null;
    private int _soulSkeletonStage = 0;
    public FighterGroup(FighterGroupType type)
    {
        _groupType = type;
        _fighterList = new List<FighterMin>();
        _soulResonanceList = new List<SoulResonance>();
    }

    public int SoulSkeletonStage
    {
        get
        {
            return _soulSkeletonStage;
        }
    }

    public FighterGroupType GroupType
    {
        get
        {
            return _groupType;
        }
    }

    public int FighterId
    {
        get
        {
            // An empty group reports 0; otherwise the first fighter's id stands for the group.
            if (_fighterList.Count == 0)
            {
                return 0;
            }
            return _fighterList[0].Id;
        }
    }

    public List<FighterMin> FighterList
    {
        get
        {
            return _fighterList;
        }
    }

    public int GroupLevel
    {
        get
        {
            return _groupLevel;
        }
    }

    public string GroupName
    {
        get
        {
            return _groupName;
        }
    }

    public List<SoulResonance> SoulResonaceList
    {
        get
        {
            return _soulResonanceList;
        }
    }

    public float GetFighterPower()
    {
        float power = 0;
        // Sums the stored FighterPower values; an empty group gives 0.
        for (int i = 0; i < _fighterList.Count; ++i)
        {
            power += _fighterList[i].FighterPower;
        }
        return power;
    }

    public void DeepClone(FighterGroup src)
    {
        _groupType = src._groupType;
        _fighterList.Clear();
        // FighterMin is a struct, so AddRange copies each fighter value, and the two groups keep
        // separate lists.
        _fighterList.AddRange(src._fighterList);

        _soulResonanceList.Clear();
        _soulResonanceList.AddRange(src._soulResonanceList);
        _groupLevel = src._groupLevel;
        _groupName = src._groupName;
        _soulSkeletonStage = src._soulSkeletonStage;
    }

    /// <summary>
    /// Leaves the group type and the soul resonance list as they are; ClearSoulResonanceList
    /// empties the latter.
    /// </summary>
    public void Clear()
    {
        _fighterList.Clear();
        _groupName = string.Empty;
        _groupLevel = 0;
        _soulSkeletonStage = 0;
    }

    /// <summary>
    /// Replaces the fighters with a single entry and takes the name from its config through
    /// GetFighterName; the stage resets to 0.
    /// </summary>
    public void SetFigherInfo(FighterMin fighterMin,int lv = 0)
	{
		_fighterList.Clear();
		_fighterList.Add(fighterMin);
        _groupLevel = lv;
        _groupName = fighterMin.GetFighterName();
        _soulSkeletonStage = 0;
	}

    public void SetFigherInfo(FighterMin fighterMin,string name, int lv = 0)
	{
		_fighterList.Clear();
		_fighterList.Add(fighterMin);
        _groupLevel = lv;
        _groupName = name;
        _soulSkeletonStage = 0;
	}

    /// <summary>
    /// Changes only level, name and stage; the fighter list and resonances are kept.
    /// </summary>
    public void SetFigherInfo(int lv,string name,int soulSkeletonStage)
	{
        _groupLevel = lv;
        _groupName = name;
        _soulSkeletonStage = soulSkeletonStage;
	}

    public void ClearSoulResonanceList()
    {
        _soulResonanceList.Clear();
    }

    public void AddSoulResonace(SoulResonance soulResonance)
    {
        _soulResonanceList.Add(soulResonance);
    }


    /// <summary>
    /// A null list just empties the resonances; otherwise its items are copied into the existing
    /// list.
    /// </summary>
    public void SetSoulResonanceList(List<SoulResonance> list)
    {
        _soulResonanceList.Clear();
        if (list != null)
        {
            _soulResonanceList.AddRange(list);
        }
    }
}
