/*
 * Derives an assist skill's level and enhancement from the girls the player has met, using the
 * skill configs. UpdateState raises the level first and then recomputes the enhancement from the
 * config for that level, so that order matters. Reset returns the level, the enhancement and the
 * battle flag to zero.
 */
using System.Collections.Generic;

public class AssistSkill
{
    #region member
    private int _index;

    private int _level;

    private float _enhance;

    // 战斗用到的标志位
    private bool _isUsed;
    #endregion

    #region 构造函数
    public AssistSkill(int index)
    {
        _index = index;
    }
    #endregion

    #region property
    public int Index
    {
        get
        {
            return _index;
        }
    }

    public int Level
    {
        get
        {
            return _level;
        }
    }

    public int Id
    {
        get
        {
            // Config id for the current index and level. UpdateLevel probes the following levels
            // by adding one to this id.
            return AssistSkillConfig.GetConfigId(_index, _level);
        }
    }
    public float Enhance
    {
        get
        {
            return _enhance;
        }
    }

    public bool IsUsed
    {
        get
        {
            return _isUsed;
        }
        set
        {
            _isUsed = value;
        }
    }
    #endregion

    #region method
    public void Reset()
    {
        _level = 0;
        _enhance = 0.0f;
        _isUsed = false;
    }

    public void UpdateState()
    {                
        UpdateLevel();
        UpdateEnhance();

    }

    private void UpdateLevel()
    {
        List<int> metGirlList = Singleton<GameManager>.Instance.GirlMgr.MetGirlIdList;        
        AssistSkillConfigs girlGiftConfigsConfigs = Singleton<ConfigManager>.Instance.AssistSkill;

        // Starts from the current level without clearing it, so repeated calls only add levels.
        // Example: if ids Id+1 and Id+2 need only met girls but Id+3 needs an unmet one, the level
        // rises by two.
        int id = Id;
        bool met = true;

        while (met)
        {
            AssistSkillConfig config = girlGiftConfigsConfigs.FindConfigById(++id);
            if (config == null)
            {
                break;
            }

            // One unmet required girl stops both this level and the outer loop.
            for (int i = 0, count = config.NeedGirl.Length; i < count; ++i)
            {
                if (!metGirlList.Contains(config.NeedGirl[i]))
                {
                    met = false;
                    break;
                }
            }

            if (met)
            {
                _level++;
            }
        }
    }

    private void UpdateEnhance()
    {
        // Cleared first so that level zero or a missing config leaves no enhancement.
        _enhance = 0.0f;
        if (_level == 0)
        {
            return;
        }

        AssistSkillConfig config = Singleton<ConfigManager>.Instance.AssistSkill.GetConfigById(Id);
        if (config == null)
        {
            return;
        }
        GirlMgr girlMgr = Singleton<GameManager>.Instance.GirlMgr;
        for (int i = 0, count = config.NeedGirl.Length; i < count; ++i)
        {
            GirlEntity girlEntity = girlMgr.GetGirlInfoById(config.NeedGirl[i]);
            _enhance += girlEntity.AssistSkillEnhence;
        }
    }
    #endregion
}
