/*
 * One rank-up stage of a character: the items it costs, the skill ids it grants and the ones to
 * preview, stored under an Id built by GetConfigId.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterRankupConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _rankupStage;
    /// <summary>
    /// Filled from a cell with ';' between items, each converted by ConfigLoader's rules for
    /// ItemNeed.
    /// </summary>
    [SerializeField]
    private ItemNeed[] _rankupItem;
    [SerializeField]
    private int[] _skillList;
    [SerializeField]
    private int[] _previewSkill;

    public int Id
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }

    public int RankupStage
    {
        get
        {
            return _rankupStage;
        }
        set
        {
            _rankupStage = value;
        }
    }

    public ItemNeed[] RankupItem
    {
        get
        {
            return _rankupItem;
        }
        set
        {
            _rankupItem = value;
        }
    }

    public int[] SkillList
    {
        get
        {
            return _skillList;
        }
        set
        {
            _skillList = value;
        }
    }

    public int[] PreviewSkill
    {
        get
        {
            return _previewSkill;
        }
        set
        {
            _previewSkill = value;
        }
    }

    /// <summary>
    /// Character 1001 at stage 3 gives 100103. A stage of 100 or more collides with the next
    /// character: character 1 at stage 100 equals character 2 at stage 0.
    /// </summary>
    public static int GetConfigId(int characterId, int stage)
    {
        return characterId * 100 + stage;
    }
}
