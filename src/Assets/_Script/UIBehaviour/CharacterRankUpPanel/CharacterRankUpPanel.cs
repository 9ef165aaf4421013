/*
 * Shows the rank-up screen for one unlocked character. It lists the skill names of the current
 * stage, the items the next rank-up costs, and one stage entry per stage from 0 up to the next
 * stage, or up to the current stage at the top. It also drives the rank-up button. The character
 * id comes from the open parameter or, without one, from the mission's fighting character, and
 * later from list selections of unlocked characters. Pressing the button asks the main player to
 * stage up and shows a tip for three failure results. A StageUp change force-reloads the preview
 * model, opens the effect panel and schedules a full refresh after rankupUpdateDelay; any earlier
 * UpdatePanel call, such as the one from the cancel-pop event, cancels that timer.
 */
using LitJson;
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class CharacterRankUpPanel : MonoBehaviour
{
    //3个技能名字
    public UILabel[] labSkillNames;
    //模版方式显示阶级
    public StageItemInfo tempStageItem;
    //滚动样式
    public UIScrollView uiScrollView;
    /// <summary>
    /// Scroll step per stage entry. After the view is reset, UpdatePanel moves it by
    /// (characterMaxStage - 1) times this value.
    /// </summary>
    public float descItemMoveDistance;
    //设置技能预览界面父节点阶级窗口的Grid
    public UIGrid gridStage;
    //升级需求道具
    public ItemIconInfo[] rankUpNeedItems;
    //进阶按钮
    public UIButton btnRankUp;
    //升阶特效窗口
    public OpenClosePanel rankUpEffectPanel;
    //升阶需求的道具、金钱面板
    public Transform costPanel;
    //达到最大阶级后显示的"最高阶"面板
    public Transform highestPanel;
    //升级面板，用于角色切换时轻微滑动
    public UIWidget panelRoot;

    //升阶后动画刷新时间
    public float rankupUpdateDelay = 5.5f;

    /// <summary>
    /// Pool of stage entries, with the template itself as element 0. Copies are added but never
    /// removed, so entries beyond the needed count are only hidden.
    /// </summary>
    private List<StageItemInfo> _stageItemList = new List<StageItemInfo>();
    private int _curCharacterId;
    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Pending delayed refresh after a stage-up, or null when none is scheduled.
    /// </summary>
    private TimerEvent _rankupUpdateDelayTime;

    private void Awake()
    {
        // Any missing binding stops setup, which includes building the stage pool, the button
        // handler and every subscription.
        if (tempStageItem == null || gridStage == null || btnRankUp == null 
            || rankUpEffectPanel == null || panelRoot == null
            || costPanel == null || highestPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogError("characterRankUp Panel bind error");
            return;
        }
        // Open start sets the character and fills the panel; open finish and close finish only
        // reset the root's slide and fade, and close finish also unloads the preview.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen; 
        _openClosePanel.OnOpenFinishedEvent += OnPanelFinishedOpen;
        _openClosePanel.OnCloseFinishedEvent += OnPanelFinishClose;
        InitStageList();
        EventDelegate.Add(btnRankUp.onClick, RankUp);

        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gameManager.SelectCharacterMgr.SelectCharacterChangedEvent += OnCharacterSelected;
        Singleton<UIManager>.Instance.CancelDelayShowPopEvent += OnCancelDelayShowPop;
    }

    private void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gameManager.SelectCharacterMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
        }
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen; 
            _openClosePanel.OnOpenFinishedEvent -= OnPanelFinishedOpen;
            _openClosePanel.OnCloseFinishedEvent -= OnPanelFinishClose;
        }

        UIManager uiManager = Singleton<UIManager>.Instance;
        if (uiManager != null)
        {
            uiManager.CancelDelayShowPopEvent -= OnCancelDelayShowPop;
        }
    }

    private void InitStageList()
    {
        // The pool starts with two entries, the template and one copy, for stages 0 and 1.
        // UpdatePanel adds more copies when a character needs them.
        _stageItemList.Add(tempStageItem);
        Transform cachedTransform = tempStageItem.transform;
        // Each copy takes the template's parent and scale, so the grid lays it out like the
        // template once repositionNow is set.
        StageItemInfo stageInfo = UnityEngine.Object.Instantiate(tempStageItem, cachedTransform.position, cachedTransform.rotation) as StageItemInfo;
        Transform itemTrans = stageInfo.transform;
        itemTrans.parent = cachedTransform.parent;
        itemTrans.transform.localScale = cachedTransform.localScale;
        _stageItemList.Add(stageInfo);

        gridStage.repositionNow = true;
    }

    private void OnPanelStartOpen(object param)
    {
        if (param != null)
        {
            _curCharacterId = System.Convert.ToInt32(param);
        }
        else
        {
            // Without a parameter, the mission's fighting character is shown.
            _curCharacterId = Singleton<GameManager>.Instance.Mission.FightingCharacter;
        }
        // This call passes no forcePreload and returns at once; only the stage-up path reloads the
        // model.
        PreloadCharacter();
        UpdatePanel();
        ResetPanelRoot();
    }

    private void OnPanelFinishClose()
    {
        ResetPanelRoot();
        UnloadCharacter();
    }

    private void OnPanelFinishedOpen()
    {
        ResetPanelRoot();
    }

    /// <summary>
    /// Puts the root back at x = 0 with full alpha while keeping y and z. This undoes any sideways
    /// slide or fade left by a character switch.
    /// </summary>
    private void ResetPanelRoot()
    {
        Transform t = panelRoot.transform;
        Vector3 p = t.localPosition;
        t.localPosition = new Vector3(0.0f, p.y, p.z);
        panelRoot.alpha = 1.0f;
    }

    private void PreloadCharacter(bool forcePreload = false)
    {
        //升阶后需要重新加载，因为阶级配置的皮肤可能发生了变化
        //只有升阶时会传入forcePreload==true
        if (!forcePreload)
        {
            return;
        }
        // The preview manager is scene-scoped and may be absent, in which case nothing is loaded.
        CharacterPreviewManager cpm = SceneSingleton<CharacterPreviewManager>.Instance;
        if (cpm != null)
        {
            GameManager gm = Singleton<GameManager>.Instance;
            Character c = gm.MainPlayer.GetCharacterById(_curCharacterId);
            int id = c.Info.CharId;
            int stage = c.Stage;
            //上阵神魄的皮肤效果
            SoulPressMgr soulPressMgr = gm.SoulPressMgr;
            // The soul press stage affects the skin only while that system is unlocked and has not
            // lost its efficacy; otherwise stage 0 is passed.
            int knifeStage = soulPressMgr.IsSystemUnlock && !soulPressMgr.IsLoseEfficacy ? soulPressMgr.CurStage : 0;

            //这里传入的是CharacterPreviewType.CharacterSkill
            //传不同的值在加载动作时会有区别，在装备武器时有明显区别
            //forcePreload参数表示即使资源已经加载了也要强制重新加载
            cpm.PreloadCharacter(id, stage,  knifeStage, forcePreload, ResourcePriority.Low, 
                                 CharacterPreviewManager.PreviewType.CharacterSkill,
                                 CharacterPreviewManager.PreviewKnifeType.None);
        }
    }

    private void UnloadCharacter()
    {
        // With memory optimization enabled, the preview model is not unloaded when the panel
        // closes.
        if (Singleton<MemoryManager>.Instance.EnableOptimize)
        {
            return;
        }
        CharacterPreviewManager cpm = SceneSingleton<CharacterPreviewManager>.Instance;
        if (cpm != null)
        {
            cpm.UnloadCharacter(0.0f);
        }
    }

    private void OnCharacterSelected(int charId, SelectState state)
    {
        // Selections count only while open, in character-list mode, with state Select.
        if (!_openClosePanel.IsOpened
            || Singleton<GameManager>.Instance.SelectCharacterMgr.ShowType != SelectCharacterShowType.CharacterList 
            || state != SelectState.Select)
        {
            return;
        }

        Character c = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(charId);
        // For a locked character the panel keeps showing the previous character.
        if (!c.IsUnlocked)
        {
            return;
        }
        _curCharacterId = charId;
        PreloadCharacter();
        UpdatePanel();
    }

    private void UpdatePanel()
    {
        // A pending delayed refresh is cancelled because this call already does the refresh.
        ClearRankupUpdateDelayTime();

        Character curCharacter = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_curCharacterId);
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        int configId = CharacterRankupConfig.GetConfigId(curCharacter.Info.CharId, curCharacter.Stage);
        CharacterRankupConfig rankupConfig = configMgr.CharacterStage.GetConfigById(configId);

        //技能名字
        int i = 0, count = labSkillNames.Length;
        // Each name label takes the skill at the same index in the current stage's skill list.
        // Labels past the list get a fixed fallback name id; for example, 3 labels and 2 skills
        // give two skill names and one fallback.
        for (; i < count; ++i)
        {
            int nameId = 0;
            if (i < rankupConfig.SkillList.Length)
            {
                SkillConfig skillConfig = configMgr.Skill.GetConfigById(rankupConfig.SkillList[i]);
                nameId = skillConfig.Name;
            }
            else
            {
                nameId = 2405;
            }
            labSkillNames[i].text = LanUtil.GetLanStr(nameId);
        }

        //消耗道具
        count = rankupConfig.RankupItem.Length;
        // Cost items fill the icons in config order and the remaining icons are hidden; for
        // example, 2 items and 4 icons show icons 0-1 and hide icons 2-3. The config must not list
        // more items than there are icons.
        for (i = 0; i < count; i++)
        {
            ItemIconInfo item = rankUpNeedItems[i];
            ItemNeed need = rankupConfig.RankupItem[i];
            item.SetItemEx(need.id, need.count, 0);
            item.gameObject.SetActive(true);
        }
        count = rankUpNeedItems.Length;
        for(; i < count; ++i)
        {
            ItemIconInfo item = rankUpNeedItems[i];
            item.gameObject.SetActive(false);
        }

        //阶级列表
        int nextRankupId = CharacterRankupConfig.GetConfigId(_curCharacterId, curCharacter.Stage + 1);
        // FindConfigById is used because the next stage may have no config, and that null result
        // is what marks the top stage.
        CharacterRankupConfig nextRandupConfig = Singleton<ConfigManager>.Instance.CharacterStage.FindConfigById(nextRankupId);
        bool isHighestStage = nextRandupConfig == null;
        // Entries cover stages 0 through characterMaxStage. Example: at stage 3 with a next stage,
        // max is 4, so 5 entries are needed and a pool of 2 gets 3 copies; at a top stage of 3, 4
        // entries are needed and 2 copies are added.
        int characterMaxStage = isHighestStage ? curCharacter.Stage : (curCharacter.Stage + 1);
        int stageCount = characterMaxStage + 1 - _stageItemList.Count;
        //如果列表不足，则补齐列表
        if (stageCount > 0)
        {
            Transform itemTrans = tempStageItem.transform;
            for (i = 0; i < stageCount; ++i)
            {
                StageItemInfo stageInfo = UnityEngine.Object.Instantiate(tempStageItem, 
                    itemTrans.position, itemTrans.rotation) as StageItemInfo;
                Transform tempTrans = stageInfo.transform;
                tempTrans.parent = itemTrans.parent;
                tempTrans.transform.localScale = itemTrans.localScale;
                _stageItemList.Add(stageInfo);
            }
        }
        //无论是否列表不足，都更新列表窗口
        for (i = 0; i < _stageItemList.Count; ++i)
        {
            StageItemInfo stageItemInfo = _stageItemList[i];
            // Entries past characterMaxStage stay in the pool but are hidden, so a later character
            // with more stages reuses them.
            if (i <= characterMaxStage)
            {
                stageItemInfo.UpdateStageInfo(_curCharacterId, i, curCharacter.Stage, isHighestStage, curCharacter.GrowthLevel);
                stageItemInfo.gameObject.SetActive(true);
            }
            else
            {
                stageItemInfo.gameObject.SetActive(false);
            }
        }
        // The grid is re-laid out and the scroll view reset before the relative move, so the
        // offset is measured from the start and does not pile up across refreshes.
        gridStage.repositionNow = true;
        uiScrollView.ResetPosition();
        uiScrollView.MoveRelative(new Vector3(0, (characterMaxStage - 1) * descItemMoveDistance));

        // Exactly one of the cost panel and the highest-stage panel is shown.
        costPanel.gameObject.SetActive(!isHighestStage);
        highestPanel.gameObject.SetActive(isHighestStage);

        //已经达到最高阶，禁用升阶按钮
        btnRankUp.isEnabled = !isHighestStage;
    }

    private void OnCharacterInfoChanged(Character character, CharacterChangedType type)
    {
        // Changes arriving while the panel is closed are ignored.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        if (type == CharacterChangedType.StageUp)
        {
            //升阶之后强制重新加载，因为阶级可能会改变皮肤
            PreloadCharacter(true);

            // The effect panel opens for the character named in the event, which is not checked
            // against the one on show.
            rankUpEffectPanel.Open(false, character.Info.CharId);
            ClearRankupUpdateDelayTime();
            // The panel is not refreshed now; the refresh runs after rankupUpdateDelay of unscaled
            // time, or earlier if something else calls UpdatePanel.
            _rankupUpdateDelayTime = Singleton<TimerEventMgr>.Instance.Add(rankupUpdateDelay, UpdatePanel, TimeType.Unscaled);
        }
    }

    private void OnCancelDelayShowPop()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdatePanel();
    }

    private void ClearRankupUpdateDelayTime()
    {
        if (_rankupUpdateDelayTime != null)
        {
            _rankupUpdateDelayTime.Cancel();
            _rankupUpdateDelayTime = null;
        }
    }

    public void CloseEffectPanel()
    {
        rankUpEffectPanel.Close(false);
    }
                
    private void RankUp()
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        Character curCharacter = mainPlayer.GetCharacterById(_curCharacterId);
        // Only these three failure results show a message here; any other result shows nothing.
        CharacterStageUpResult result = mainPlayer.CharacterStageUp(curCharacter);
        AlertMgr alert = Singleton<AlertMgr>.Instance;
        switch (result)
        {
            case CharacterStageUpResult.MoneyNotEnough:
                alert.NoticeExchangeGold();
                break;
            case CharacterStageUpResult.ItemNotEnough:
                alert.OpenSimpleTips(LanUtil.GetLanStr(2415));
                break;
            case CharacterStageUpResult.ExceedMaxStageLevel:
                alert.OpenSimpleTips(LanUtil.GetLanStr(2418));
                break;
            default:
                break;
        }
    }
}
