/*
 * Holds one soul suppress settings row: a config id, a required level and an array of
 * SuppressSkill conditions, each holding a single soulPressStage number. ParseSkillCondition fills
 * the array from text.
 */
using UnityEngine;

[System.Serializable]
public class SoulSuppressSetting
{
    [SerializeField]
    private int _configId;

    [SerializeField]
    private int _needLevel;

    [SerializeField]
    private SuppressSkill[] _skillCondition;

    public int ConfigId
    {
        get
        {
            return _configId;
        }
        set
        {
            _configId = value;
        }
    }

    public int NeedLevel
    {
        get
        {
            return _needLevel;
        }
        set
        {
            _needLevel = value;
        }
    }

    /// <summary>
    /// Returns the stored array itself, so edits by callers change this setting.
    /// </summary>
    public SuppressSkill[] SkillCondition
    {
        get
        {
            return _skillCondition;
        }
        set
        {
            _skillCondition = value;
        }
    }

    /// <summary>
    /// Overwrites any earlier array on each call, using ConfigLoader.ParseArrayOfStruct.
    /// </summary>
    public void ParseSkillCondition(string text)
    {
        _skillCondition = ConfigLoader.ParseArrayOfStruct<SuppressSkill>(text);
    }

    [System.Serializable]
    public struct SuppressSkill
    {
        public int soulPressStage;
    }
}
