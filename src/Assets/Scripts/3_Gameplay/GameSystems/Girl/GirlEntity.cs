/*
 * Holds one girl's id and fashion ids, and computes her assist-skill bonus once, in the
 * constructor, from the FashionBenefit tiers in the girl table. Changes made to the fashion list
 * later do not alter the bonus.
 */
using System.Collections.Generic;

/// <summary>
/// 一个已结识的食灵(情人)的数据：激活的时装决定她给辅助技能的加成
/// </summary>
public class GirlEntity
{
    #region member
    private int _id;

    private List<int> _fashionIds;

    private float _assistSkillEnhence;
    #endregion

    #region 构造函数
    public GirlEntity(int id, List<int> fashionIds)
    {
        _id = id;
        _fashionIds = fashionIds;
        UpdateAssistSkillEnhence();
    }
    #endregion

    #region property
    public int Id
    {
        get
        {
            return _id;
        }
    }

    /// <summary>
    /// 对辅助技能的加成：激活援助功能的时装件数达到 FashionBenefit 的 count 时取它的 value
    /// </summary>
    public float AssistSkillEnhence
    {
        get
        {
            return _assistSkillEnhence;
        }
    }
    #endregion

    #region method
    private void UpdateAssistSkillEnhence()
    {
        _assistSkillEnhence = 0.0f;
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        GirlConfig config = configMgr.GirlConfig.GetConfigById(_id);
        // With no table row or no tiers, the bonus stays 0.
        if (config == null || config.FashionBenefit == null)
        {
            return;
        }

        int assistFashionCount = 0;
        for (int i = 0, count = _fashionIds.Count; i < count; ++i)
        {
            GirlFashionConfig fashionConfig = configMgr.GirlFashionConfig.FindConfigById(_fashionIds[i]);
            // Counts only fashions found in the table with a nonzero AssistEffect; unknown ids are
            // skipped.
            if (fashionConfig != null && fashionConfig.AssistEffect != 0)
            {
                assistFashionCount++;
            }
        }

        int reachedCount = 0;
        for (int i = 0, length = config.FashionBenefit.Length; i < length; ++i)
        {
            FashionBenefit benefit = config.FashionBenefit[i];
            // Keeps the tier with the highest count reached, and among equal counts the later tier
            // wins. Example: tiers (1, 0.1), (3, 0.2) and (5, 0.3) with 4 assist fashions give
            // 0.2.
            if (assistFashionCount >= benefit.count && benefit.count >= reachedCount)
            {
                reachedCount = benefit.count;
                _assistSkillEnhence = benefit.value;
            }
        }
    }
    #endregion
}
