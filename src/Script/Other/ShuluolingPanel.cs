/*
 * Drives the panel for a staged, starred upgrade: it shows the current and next attributes, the
 * upgrade cost items, the skill buttons, a character preview and a model preview for the viewed
 * stage. Opening the panel refreshes everything from ShuluolingMgr and spawns both previews.
 * Closing resets the viewed stage to 0 and unloads the previews. The pre and next buttons page the
 * viewed stage through CurStage, whose setter pushes the value to ShuluolingMgr.ShowStage and
 * redraws the stage buttons and labels. Manager and item events keep the display current for the
 * object's lifetime, and OnDestroy unsubscribes from them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 修炼面板
/// </summary>
public class ShuluolingPanel : MonoBehaviour {
    /// <summary>
    /// curAttr is placed at curAttrCenterPos at max level, when the next-attribute column is
    /// hidden, and at curAttrOriginlPos otherwise.
    /// </summary>
    public Vector3 curAttrCenterPos;
    public Vector3 curAttrOriginlPos;
    /// <summary>
    /// labelEffectTime is placed at labelTimeOriginlPos when the viewed stage equals the manager's
    /// current stage, and at labelTimeCenterPos otherwise.
    /// </summary>
    public Vector3 labelTimeCenterPos;
    public Vector3 labelTimeOriginlPos;
    public ShuluolingStar soulPressStar;
    public UIButton btnUpgrade;
    public ShuluolingAttribute curAttr;
    public ShuluolingAttribute nextAttr;
    public UIGrid gridReward;
    public UILabel labelEffectTime;
    public UIButton btnNext;
    public UIButton btnPre;
    public UIButton serch;
    public UILabel labelNext;
    public UILabel labelUpgradeDes;
    public HelpPanel helpPanel;
    public ShuluolingSkillItem btnSkill1;
    public ShuluolingSkillItem btnSkill2;
    /// <summary>
    /// OnOnSoulPressChange runs onUpgradeStar for a star change and onUpgradeStage for any other
    /// change type.
    /// </summary>
    public List<EventDelegate> onUpgradeStar;
    public List<EventDelegate> onUpgradeStage;
    public OpenClosePanel chosePanel;
    public GameObject canUpgradeRoot;
    public GameObject notCanUpgradeRoot;
    public UIButton homeBtn;
    public GameObject piaoDaoPos;
    public GameObject yuanPanPos;
    public GameObject hintObj;

    /// <summary>
    /// Taken in Awake from the first icon under gridReward. GetItemIcon clones it when more cost
    /// slots are needed than exist.
    /// </summary>
    private ItemIconInfo _rewardIcon; //奖励模版物品
    private OpenClosePanel _openClosePanel;
    private TimerEvent _tickTimer;
    /// <summary>
    /// The stage currently being viewed; 0 means reset by Clear after closing.
    /// </summary>
    private int _curStage;
    private List<int> _relationItemList = new List<int>(); //修炼符升级物资相关的物品
    /// <summary>
    /// The icon slots under gridReward. GetItemIcon grows the list and it never shrinks; unused
    /// slots are hidden instead.
    /// </summary>
    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();

    private int CurStage
    {
        get { return _curStage; }
        // Assigning the same value does nothing. Assigning 0 only stores it, so a reset touches
        // neither the manager nor the stage UI. Any other value is pushed to ShowStage and redraws
        // the stage controls.
        set
        {
            if (_curStage == value)
            {
                return;
            }

            _curStage = value;
            if (_curStage == 0)
            {
                return;
            }

            ShuluolingMgr shuluolingMgr = Singleton<GameManager>.Instance.ShuluolingMgr;
            shuluolingMgr.ShowStage = _curStage;

            UpdateSoulEffect(_curStage);
        }
    }



    #region MonoBehaviour

    void Awake()
    {
        if (soulPressStar == null || btnUpgrade == null || gridReward == null || 
            curAttr == null || nextAttr == null ||
            labelEffectTime == null || btnNext == null || btnPre == null ||
            labelNext == null || labelUpgradeDes == null || canUpgradeRoot == null || notCanUpgradeRoot == null
             || serch == null || helpPanel == null || btnSkill1 == null || btnSkill2 == null|| onUpgradeStar==null 
             || onUpgradeStage==null|| chosePanel==null|| homeBtn == null
            
            || piaoDaoPos == null || yuanPanPos == null || hintObj == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("ShuluolingPanel component not bind!");
            }
        }

        // An OpenClosePanel is required on the same object, because its open-start and close-start
        // events drive the refresh and cleanup.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnPanelCloseStart;

        // The existing icons fill _rewardList, and the first becomes the template. gridReward must
        // therefore hold at least one ItemIconInfo.
        gridReward.GetComponentsInChildren(_rewardList);
        _rewardIcon = _rewardList[0];

        EventDelegate.Add(btnUpgrade.onClick, OnUpgrade);
        EventDelegate.Add(btnPre.onClick, OnPre);
        EventDelegate.Add(btnNext.onClick, OnNext);
        EventDelegate.Add(serch.onClick, OnOpenChageSkinPanel);
        EventDelegate.Add(homeBtn.onClick, OpenMainPanel);

        GameManager gameManager = Singleton<GameManager>.Instance;
        ShuluolingMgr shuluolingMgr = gameManager.ShuluolingMgr;
        // These subscriptions last for the whole lifetime of the object, not just while the panel
        // is open. OnDestroy removes them.
        shuluolingMgr.OnShuluolingChangeEvent += OnOnSoulPressChange;
        gameManager.ItemMgr.OnItemInfoChangedEvent += UpdateItem;
        shuluolingMgr.CanShuLuoSerachEvent += ShowHint;

        // When the selection panel finishes closing, the previews removed by OnOpenChageSkinPanel
        // are spawned again.
        chosePanel.OnCloseFinishedEvent += OnSpawanKnife;
    }

    private void ShowHint()
    {
        ShuluolingMgr shuluolingMgr = Singleton<GameManager>.Instance.ShuluolingMgr;
        hintObj.SetActive(shuluolingMgr.IsCanSerach);
    }

    private void OnPre()
    {
        CharacterPreviewManager previewmgr = SceneSingleton<CharacterPreviewManager>.Instance;
        // Stage 1 is the lowest, and UpdateSoulEffect also hides this button when stage 1 is
        // viewed.
        if (CurStage > 1)
        {
            CurStage--;
            // Respawns the model preview for the newly viewed stage, using the preview manager's
            // two positions and the two anchor transforms.
            Singleton<GameManager>.Instance.ShuluolingMgr.SpawanPreviewShuLuo(CurStage, previewmgr.GetLingLuoPiaoDaiPos(), previewmgr.GetLingLuoGuanPanPos(), piaoDaoPos.transform, yuanPanPos.transform);
        }

    }

    private void OnOpenChageSkinPanel()
    {
        // Both previews are removed before the selection panel opens; OnSpawanKnife restores them
        // when it closes.
        ClosePreview();
        chosePanel.OpenPanel();
    }

    private void OnSpawanKnife()
    {
        CharacterPreviewManager previewmgr = SceneSingleton<CharacterPreviewManager>.Instance;
        GameManager gameManager = Singleton<GameManager>.Instance;
        // ShowStage is reset to the manager's current stage, while the model preview below uses
        // the panel's viewed CurStage.
        gameManager.ShuluolingMgr.ShowStage = gameManager.ShuluolingMgr.CurStage;

        // The character preview shows the character set as fighting in Mission.
        Character character = gameManager.MainPlayer.GetCharacterById(gameManager.Mission.FightingCharacter);
        Singleton<GameManager>.Instance.ShuluolingMgr.SpawanPreviewShuLuo(CurStage, previewmgr.GetLingLuoPiaoDaiPos(), previewmgr.GetLingLuoGuanPanPos(), piaoDaoPos.transform, yuanPanPos.transform);
        previewmgr.SpawnCharacterLingluoImpl(character.CharId, character.Stage);


    }

    private void OnNext()
    {
        CharacterPreviewManager previewmgr = SceneSingleton<CharacterPreviewManager>.Instance;
        int max = Singleton<GameManager>.Instance.ShuluolingMgr.CurStage;
        int cur = this.CurStage;
        // Paging forward is allowed while the viewed stage is no higher than the manager's current
        // stage and is not MaxStage. The view can therefore reach one stage past the current one:
        // with a current stage of 3 it can page to 4 but not to 5.
        bool bMax = cur == ShuluolingMgr.MaxStage;
        if (cur <= max && !bMax)
        {
            CurStage++;
            Singleton<GameManager>.Instance.ShuluolingMgr.SpawanPreviewShuLuo(CurStage, previewmgr.GetLingLuoPiaoDaiPos(), previewmgr.GetLingLuoGuanPanPos(), piaoDaoPos.transform, yuanPanPos.transform);
        }
    }

    void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        // Unsubscribing from the manager is skipped when GameManager is already null during
        // teardown.
        if (gameManager != null)
        {
            chosePanel.OnCloseFinishedEvent -= OnSpawanKnife;
            gameManager.ShuluolingMgr.OnShuluolingChangeEvent -= OnOnSoulPressChange;
            gameManager.ItemMgr.OnItemInfoChangedEvent -= UpdateItem;
            gameManager.ShuluolingMgr.CanShuLuoSerachEvent -= ShowHint;
        }

        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _openClosePanel.OnCloseStartEvent -= OnPanelCloseStart;
        }
        
    }

    #endregion


    #region 修炼符相关

    /// <summary>  修炼符修炼改变 </summary>
    private void OnOnSoulPressChange(ShuluolingChangeType type)
    {
        CharacterPreviewManager previewmgr = SceneSingleton<CharacterPreviewManager>.Instance;
        // Costs, attributes and skills are refreshed first. Then the viewed stage is synced to the
        // manager's stage, which also updates ShowStage and the stage UI if the stage differs.
        UpdateUpgradeCostItem();
        UpdateAttr();
        CurStage = Singleton<GameManager>.Instance.ShuluolingMgr.CurStage;
        UpdateSkill();
        if (type == ShuluolingChangeType.StarChange)
        {
            EventDelegate.Execute(onUpgradeStar);
        }
        else
        {
            EventDelegate.Execute(onUpgradeStage);
            // Only a non-star change respawns the model preview, for the synced stage.
            Singleton<GameManager>.Instance.ShuluolingMgr.SpawanPreviewShuLuo(CurStage, previewmgr.GetLingLuoPiaoDaiPos(), previewmgr.GetLingLuoGuanPanPos(), piaoDaoPos.transform, yuanPanPos.transform);

        }
    }

    private void OnPanelStartOpen(object param)
    {
        // The refresh order is: hint, costs, attributes, stars and fight power, model preview,
        // character preview, stage controls, skills.
        ShowHint();
        UpdateUpgradeCostItem();
        UpdateAttr();
        soulPressStar.Init();
        // This returns early unless this panel already reports IsOpened and the selection panel
        // does not.
        UpDatePrewShuLuo();
        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.ShuluolingMgr.ShowStage = gameManager.ShuluolingMgr.CurStage;

        CharacterPreviewManager previewmgr = SceneSingleton<CharacterPreviewManager>.Instance;
        Character character = gameManager.MainPlayer.GetCharacterById(gameManager.Mission.FightingCharacter);
        previewmgr.SpawnCharacterLingluoImpl(character.CharId, character.Stage);

        // Called directly because the CurStage setter does nothing when the value is unchanged.
        UpdateSoulEffect(gameManager.ShuluolingMgr.ShowStage);
        UpdateSkill();
    }

    private void UpDatePrewShuLuo()
    {
        CharacterPreviewManager previewmgr = SceneSingleton<CharacterPreviewManager>.Instance;
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        if (chosePanel.IsOpened)
        {
            return;
        }
        CurStage = Singleton<GameManager>.Instance.ShuluolingMgr.CurStage;
        Singleton<GameManager>.Instance.ShuluolingMgr.SpawanPreviewShuLuo(CurStage, previewmgr.GetLingLuoPiaoDaiPos(), previewmgr.GetLingLuoGuanPanPos(), piaoDaoPos.transform, yuanPanPos.transform);
    }

    private void UpdateSkill()
    {
        btnSkill1.Init();
        btnSkill2.Init();
    }

    private void OnPanelCloseStart()
    {
        // The viewed stage is reset first, so the next open always counts as a stage change.
        Clear();
        ClosePreview();
    }

    private void ClosePreview()
    {
        CharacterPreviewManager previewmgr = SceneSingleton<CharacterPreviewManager>.Instance;
        // The preview manager is a scene singleton and may be absent. The model preview is still
        // removed through ShuluolingMgr.
        if (previewmgr != null)
        {
            previewmgr.UnloadLingLuoCharacter();
        }
        Singleton<GameManager>.Instance.ShuluolingMgr.RemovePreviewShuLuo();
    }

    private void Clear()
    {
        // Using 0 bypasses the setter's manager update and stage redraw.
        CurStage = 0;
    }

    //修炼阶段选择
    private void UpdateSoulEffect(int curSelectStage)
    {
        // Example with a current stage of 3, below max: pre is hidden only at stage 1, next is
        // hidden when viewing 4, and the skills and the origin label position appear only when
        // viewing 3. At MaxStage, next is hidden when viewing MaxStage itself.
        int curMaxStage = Singleton<GameManager>.Instance.ShuluolingMgr.CurStage;
        btnPre.gameObject.SetActive(curSelectStage != 1);

        bool isMax = curMaxStage == ShuluolingMgr.MaxStage;
        int nextActiveStage = isMax ? curMaxStage : curMaxStage + 1;
        btnNext.gameObject.SetActive(curSelectStage != nextActiveStage);

        bool isCur = curSelectStage == curMaxStage;
        btnSkill1.gameObject.SetActive(isCur);
        btnSkill2.gameObject.SetActive(isCur);

        labelEffectTime.transform.localPosition = isCur ? labelTimeOriginlPos : labelTimeCenterPos;
        // At max stage the text formats only the viewed stage; otherwise it formats the viewed
        // stage and the current stage.
        if (isMax)
        {
            labelEffectTime.text = string.Format(LanUtil.GetLanStr(101758), curSelectStage);
        }
        else
        {
            labelEffectTime.text = string.Format(LanUtil.GetLanStr(101759), curSelectStage, curMaxStage);
        }
        
    }

    /// <summary> 升级消耗的物品 </summary>
    private void UpdateUpgradeCostItem()
    {
        int curSoulPressId = Singleton<GameManager>.Instance.ShuluolingMgr.CurSoulPressId; //当前修炼符
        SpiritCollateralsConfig config = ShuluolingMgr.GetSoulSuppressConfig(curSoulPressId);

        // Each needed item takes the next slot in config order and shows the owned count against
        // the needed count.
        int i = 0;
        ItemNeed[] needItems = config.NeedItem;
        foreach (ItemNeed item in needItems)
        {
            ItemIconInfo iconInfo = GetItemIcon(i);
            int ownCount = ItemUtil.GetItemCount(item.id);
            iconInfo.SetItem(item.id, ownCount, item.count, null);

            i++;
        }

        // Slots beyond the needed items are hidden, and the grid is laid out again so the
        // remaining icons close up.
        for (int j = i; j < _rewardList.Count; j++)
        {
            _rewardList[j].gameObject.SetActive(false);
        }
        gridReward.Reposition();
    }

    /// <summary> item改变更新消耗 </summary>
    private void UpdateItem(ItemInfo itemInfo, int count)
    {
        ShuluolingMgr shuluolingMgr = Singleton<GameManager>.Instance.ShuluolingMgr;
        // The list of needed ids is rebuilt on every item change, so it always follows the current
        // CurSoulPressId.
        _relationItemList.Clear();
        SpiritCollateralsConfig config = ShuluolingMgr.GetSoulSuppressConfig(shuluolingMgr.CurSoulPressId);
        ItemNeed[] itemNeeds = config.NeedItem;
        for (int i = 0; i < itemNeeds.Length; i++)
        {
            _relationItemList.Add(itemNeeds[i].id);
        }
        if (!_relationItemList.Contains(itemInfo.ItemId)) //不是修炼消耗的物品
        {
            return;
        }
        UpdateUpgradeCostItem();
    }

    /// <summary> 更新属性显示 </summary>
    private void UpdateAttr()
    {
        ShuluolingMgr shuluolingMgr = Singleton<GameManager>.Instance.ShuluolingMgr;

        // Both columns are filled even at max level; only their visibility changes below.
        curAttr.Init(shuluolingMgr.Attributes);
        nextAttr.Init(shuluolingMgr.NextAttributes);
        bool isMaxStar = shuluolingMgr.IsCurMaxStar;

        labelNext.text = isMaxStar ? LanUtil.GetLanStr(4368) : LanUtil.GetLanStr(4369);
        labelUpgradeDes.text = isMaxStar ? LanUtil.GetLanStr(4370) : LanUtil.GetLanStr(4371);
        bool isMaxLevel = shuluolingMgr.IsMaxLevel;

        // At max level the hint is forced off, the upgrade and search buttons and the next column
        // are hidden, and curAttr moves to the centre.
        if (isMaxLevel)
        {
            hintObj.SetActive(false);
        }

        canUpgradeRoot.SetActive(!isMaxLevel);
        notCanUpgradeRoot.SetActive(isMaxLevel);
        btnUpgrade.gameObject.SetActive(!isMaxLevel);
        serch.gameObject.SetActive(!isMaxLevel);

        Vector3 petAttrPos = isMaxLevel ? curAttrCenterPos : curAttrOriginlPos;
        curAttr.transform.localPosition = petAttrPos;

        if (isMaxLevel)
        {
            labelNext.gameObject.SetActive(false);
            nextAttr.gameObject.SetActive(false);
        }
        else
        {
            labelNext.gameObject.SetActive(true);
            nextAttr.gameObject.SetActive(true);
        }
    }

    #endregion

    #region 按键响应逻辑
    /// <summary>
    /// 打开帮助面板
    /// </summary>
    public void OpenHelpPanel()
    {
        helpPanel.SetContent(LanUtil.GetLanStr(101757));
    }

    private ItemIconInfo GetItemIcon(int index)
    {
        ItemIconInfo iconInfo=null;
        // Slots are requested in order from index 0, so at most one clone is needed beyond the end
        // of the list.
        if (index < _rewardList.Count)
        {
            iconInfo = _rewardList[index];
        }
        else
        {
            Transform rewardIconTransform = _rewardIcon.transform;
            // The clone is made at the template's world position and rotation and placed under the
            // same parent. Its local scale is copied after reparenting.
            iconInfo = Instantiate(_rewardIcon, rewardIconTransform.position, rewardIconTransform.rotation) as ItemIconInfo;
            iconInfo.transform.parent = rewardIconTransform.parent;
            iconInfo.transform.localScale = rewardIconTransform.localScale;
            _rewardList.Add(iconInfo);
        }
        iconInfo.gameObject.SetActive(true);

        return iconInfo;
    }

    private void OnUpgrade()
    {
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        GameManager gameManager = Singleton<GameManager>.Instance;
        ShuluolingMgr shuluolingMgr = gameManager.ShuluolingMgr;

        // Only ItemNotEnough shows a tip here; other results produce no feedback from this method.
        ShuluolingUpResult result = shuluolingMgr.UpgradeSoulPress();
        if (result == ShuluolingUpResult.ItemNotEnough)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(101764));
        }

    }
    #endregion

    public void OpenMainPanel()
    {
		MainSceneUIManager mainSceneUIManager = SceneSingleton<MainSceneUIManager>.Instance;
		// Closes through the scene UI manager; nothing happens if that manager is absent.
		if (mainSceneUIManager != null) {
			mainSceneUIManager.ClosePanel(PanelType.ShuluoLingPanel);
		} 
    }
}
