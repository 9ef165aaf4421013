/*
 * Tracks assist skills built from config entries, the subset the server reports as selected, and
 * the battle Skill objects derived from that selection. The constructor subscribes to the network
 * response and to girl and mission events, and Destroy removes those subscriptions. Init creates
 * the skill list that every other loop reads. Girl events re-evaluate each skill's level and raise
 * OnAssistSkillActiveEvent when a skill first rises above level 0. Enable and disable calls only
 * send requests; the selection changes when the server response assigns SelectedIds, which
 * rebuilds the usage flags and the enabled skill list and then raises
 * SelectedAssistSkillChangedEvent.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 辅助技能管理
/// </summary>
public sealed class AssistSkillMgr : GameSystem
{
    /// <summary>
    /// Holds one entry per config index. It stays null until Init runs, so OnLogin, FindAssistSkill
    /// and UpdateAssistSkill rely on Init having run first.
    /// </summary>
    private List<AssistSkill> _assistSkillList;             // 辅助技能
    /// <summary>
    /// Latches to true once the stage condition in OnLevelRecordChanged is met; OnStart with isInit
    /// resets it to false before checking again.
    /// </summary>
    private bool _isSystemUnlock;                           // 系统是否开启

    public AssistSkillMgr() 
    {
        SubscribeEvent();
    }

    /// <summary>
    /// Raised at the end of the SelectedIds setter, after IsUsed flags and the enabled skill list
    /// have been rebuilt.
    /// </summary>
    public event Callback SelectedAssistSkillChangedEvent;
    /// <summary>
    /// Carries the Id of a skill whose level went from 0 to above 0 during UpdateAssistSkill.
    /// </summary>
    public event Callback<int> OnAssistSkillActiveEvent;

    public override void Destroy()
    {
        UnsubscribeEvent();
    }

    private void SubscribeEvent()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResSkillAssistSkillMessage += ResUpdateEnabledAssistSkill;

        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.GirlMgr.OnInitGirlInfoEvent += OnInitGirlInfo;
        gameManager.GirlMgr.OnInteractEvent += OnGirlInteract;
        gameManager.GirlMgr.OnActivateNewFashionEvent += OnGirlActivateNewFashion;
        gameManager.Mission.OnLevelRecordChangedEvent += OnLevelRecordChanged; 
    }

    private void UnsubscribeEvent()
    {
        // Each singleton may already be gone during teardown, so each is null-checked before its
        // handlers are removed.
        UnityNetWork um = Singleton<UnityNetWork>.Instance;
        if (um != null)
        {
            Protocol protocol = um.Protocol;
            protocol.OnResSkillAssistSkillMessage -= ResUpdateEnabledAssistSkill;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.GirlMgr.OnInitGirlInfoEvent -= OnInitGirlInfo;
            gameManager.GirlMgr.OnInteractEvent -= OnGirlInteract;
            gameManager.GirlMgr.OnActivateNewFashionEvent -= OnGirlActivateNewFashion;
            gameManager.Mission.OnLevelRecordChangedEvent -= OnLevelRecordChanged;
        }
    }

    public override void Init()
    {
        InitAssistSkillIds();
    }
    private void InitAssistSkillIds()
    {
        // Config ids are grouped by AssistSkillConfig.GetIndex; FindAssistSkill skips any id whose
        // index already has an entry, so the list holds one AssistSkill per index.
        _assistSkillList = new List<AssistSkill>();
        // 将配置中的技能对象进行数据化封装
        Dictionary<int, AssistSkillConfig>.KeyCollection keys = Singleton<ConfigManager>.Instance.AssistSkill.Configs.Keys;
        foreach (int id in keys)
        {
            AssistSkill assistSkill = FindAssistSkill(id);
            if (assistSkill == null)
            {
                int index = AssistSkillConfig.GetIndex(id);
                _assistSkillList.Add(new AssistSkill(index));
            }
        }
    }

    public override void OnLogin(bool isInit)
    {
        // Only an initial login clears state; otherwise skills and the selection are kept as they
        // are.
        if (!isInit)
        {
            return;
        }
        for (int i = 0; i < _assistSkillList.Count; i++)
        {
            _assistSkillList[i].Reset();
        }
        // Clears the selection directly rather than through the setter, so
        // SelectedAssistSkillChangedEvent is not raised here.
        _selectedIds.Clear();
        _enabledAssistSkillList.Clear();
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // Resets the latch and checks again at once, so the unlock state is recomputed from
        // current stage progress.
        _isSystemUnlock = false;
        OnLevelRecordChanged();
    }
    
    public bool IsAssistSkillActived(int id)
    {
        AssistSkill assistSkill = GetAssistSkill(id);
        // A skill counts as active only once its level is above 0. Unknown ids return false, and
        // GetAssistSkill logs a warning for them in debug builds.
        if (assistSkill == null || assistSkill.Level == 0)
        {
            return false;
        }
        return true;
    }

    #region 辅助技能列表

    /// <summary>
    /// Holds the config ids reported by the server. It is replaced as a whole by each response
    /// through the private setter.
    /// </summary>
    private List<int> _selectedIds = new List<int>();
    public List<int> SelectedIds
    {
        get 
        { 
            return _selectedIds; 
        }
        private set
        {
            _selectedIds = value;
            for (int i = 0, length = _assistSkillList.Count; i < length; i++)
            {
                AssistSkill assistSkill = _assistSkillList[i];
                // IsUsed is checked against the id built from the skill's current level, so a
                // selected id for a different level of the same index leaves IsUsed false.
                int configId = AssistSkillConfig.GetConfigId(assistSkill.Index, assistSkill.Level);
                assistSkill.IsUsed = _selectedIds.Contains(configId);
            }

            AssistSkillConfigs assistSkills = Singleton<ConfigManager>.Instance.AssistSkill;
            // Rebuilt in selection order. Ids with no config, or with no matching AssistSkill, are
            // skipped, so this list can be shorter than _selectedIds.
            _enabledAssistSkillList.Clear();
            for (int i = 0; i < _selectedIds.Count; i++)
            {
                int assistSkillId = _selectedIds[i];
                AssistSkillConfig assistSkillConfig = assistSkills.GetConfigById(assistSkillId);
                if (assistSkillConfig == null)
                {
                    continue;
                }
                AssistSkill assistSkill = GetAssistSkill(assistSkillId);
                if (assistSkill == null)
                {
                    continue;
                }
                int skillId = assistSkillConfig.SkillId;
                // Each battle Skill pairs the config's SkillId with the Enhance value of the
                // matching AssistSkill.
                _enabledAssistSkillList.Add(new Skill(skillId, assistSkill.Enhance));
            }
            if (SelectedAssistSkillChangedEvent != null)
            {
                SelectedAssistSkillChangedEvent();
            }
        }
    }

    /// <summary>
    /// Holds the battle skills derived from the selection. Only the SelectedIds setter refills it,
    /// and OnLogin clears it.
    /// </summary>
    private List<Skill> _enabledAssistSkillList = new List<Skill>();
    /// <summary>
    /// 辅助技能列表
    /// </summary>
    public List<Skill> AssistSkills
    {
        get 
        { 
            return _enabledAssistSkillList; 
        }
    }
    
    public List<AssistSkill> AssistSkillList
    {
        get 
        { 
            return _assistSkillList; 
        }
    }

    public AssistSkill FindAssistSkill(int id)
    {
        // Matching uses the index only, so every config id that maps to the same index returns the
        // same entry whatever its level. Returns null when no entry matches.
        int index = AssistSkillConfig.GetIndex(id);
        for (int i = 0, length = _assistSkillList.Count; i < length; i++)
        {
            AssistSkill skill = _assistSkillList[i];
            if (skill.Index == index)
            {
                return skill;
            }
        }
        return null;
    }

    public AssistSkill GetAssistSkill(int id)
    {
        AssistSkill assistSkill = FindAssistSkill(id);
        // Performs the same lookup as FindAssistSkill and adds a warning in debug builds when
        // nothing is found.
        if (assistSkill == null && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find assist skill: {0}", id));
        }
        return assistSkill;
    }

    private void OnInitGirlInfo()
    {
        UpdateAssistSkill();
    }

    private void OnGirlInteract(GirlMgr.InteractType type, int girlId)
    {
        // 只有交互  Love 时， 才会出现 Level up 情况
        if (type == GirlMgr.InteractType.Love)
        {
            UpdateAssistSkill();
        }
    }

    private void OnGirlActivateNewFashion(int girlId, int fashionId)
    {
        // 穿衣服也可以提级
        UpdateAssistSkill();
    }

    /// <summary>
    /// Calls UpdateState on every skill and compares levels before and after. For example, a change
    /// from 0 to 1 raises OnAssistSkillActiveEvent, while a change from 1 to 2 raises nothing.
    /// </summary>
    private void UpdateAssistSkill()
    {
        for (int i = 0, length = _assistSkillList.Count; i < length; i++)
        {
            AssistSkill assistSkill = _assistSkillList[i];
            int lastLevel = assistSkill.Level;
            assistSkill.UpdateState();
            if (lastLevel == 0 && assistSkill.Level > 0)
            {
                if(OnAssistSkillActiveEvent != null)
                    OnAssistSkillActiveEvent(assistSkill.Id);
            }
        }
    }
    #endregion

    #region 系统开启

    private void OnLevelRecordChanged()
    {
        // Once unlocked, later record changes do nothing until OnStart resets the latch.
        if (!_isSystemUnlock)
        {
            GameManager gameMgr = Singleton<GameManager>.Instance;
            // 1:噬骨小恶魔 对应的 1:辅助技能
            int girlId = 1;
            GirlSetting setting = Singleton<ConfigManager>.Instance.GirlSetting.GetConfigById(girlId);
            int lastEasyStageId = gameMgr.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal);
            // Unlocks when the last Normal-difficulty stage id reached is at least girl 1's
            // NeedLevel. For example, with NeedLevel 10, a last stage of 10 unlocks the system and
            // 9 does not.
            if (lastEasyStageId >= setting.NeedLevel)
            {
                _isSystemUnlock = true;
                gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.AssistSkill, true);
            }
        }
    }

    #endregion

    #region 请求

    /// <summary>
    /// 能否加入辅助技能
    /// </summary>
    public bool CanEnableAssistSkill(int skillId)
    {
        AssistSkill assistSkill = GetAssistSkill(skillId);
        // 必须获得该技能
        if (assistSkill == null || assistSkill.Level == 0)
        {
            return false;
        }
        // 必须未装备过
        if (_selectedIds.Contains(skillId))
        {
            return false;
        }
        return true;
    }

    public void EnableAssistSkill(int skillId)
    {
        // Checks local state only; _selectedIds changes later, when the server response arrives.
        if (!CanEnableAssistSkill(skillId))
        {
            return;
        }
        ReqEnableAssistSkill(skillId);
    }

    public void DisableAssistSkill(int skillId)
    {
        // Only ids already in the current selection are sent for removal.
        if (!_selectedIds.Contains(skillId))
        {
            return;
        }
        ReqDisableAssistSkill(skillId);
    }

    private void ResUpdateEnabledAssistSkill(Message msg)
    {
        ResSkillAssistSkillMessage res = msg as ResSkillAssistSkillMessage;
        // Assigning through the setter recomputes IsUsed flags and AssistSkills, then raises
        // SelectedAssistSkillChangedEvent.
        SelectedIds = res.Info.GetId();
    }


    private void ReqEnableAssistSkill(int skillId)
    {
        // Sends the request and changes no local state.
        ReqGirlEnableAssistSkillMessage req = new ReqGirlEnableAssistSkillMessage();
        req.AssistSkill = skillId;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }
    private void ReqDisableAssistSkill(int skillId)
    {
        ReqGirlDisableAssistSkillMessage req = new ReqGirlDisableAssistSkillMessage();
        req.AssistSkill = skillId;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }
    #endregion
}
