/*
 * Shows the player's current knife for upgrading: its attributes now and at the next level, the
 * items an upgrade needs, and a 3D preview at a chosen stage. Stage browsing goes through the
 * CurStage property, whose setter writes the stage to KnifeMgr.ShowStage and updates the
 * previous/next buttons and the stage label. KnifeMgr spawns the preview at knifePos using
 * KnifeId. KnifeMgr events refresh the view only while this panel is open. Opening the skin
 * chooser removes the preview, and the chooser's close event spawns it again; closing this panel
 * resets the stage to 0 and removes the preview.
 */
using System.Collections.Generic;
using UnityEngine;


public class KnifePanel : MonoBehaviour
{
    /// <summary>
    /// 反应当前属性在中间的属性位置
    /// </summary>
    public Vector3 curAttrCenterPos;
    /// <summary>
    /// 反应当前属性在原始的属性位置
    /// </summary>
    public Vector3 curAttrOriginlPos;
    /// <summary>
    /// 反应升级剩余时间在中间的位置
    /// </summary>
    public Vector3 labelTimeCenterPos;
    /// <summary>
    /// 反应升级剩余时间在原始的位置
    /// </summary>
    public Vector3 labelTimeOriginlPos;
    /// <summary>
    /// 刀的升星数
    /// </summary>
    public KnifeStar knifeStar;
    public KnifeAttribute curAttr;                              
    public KnifeAttribute nextAttr;                             
    public UIGrid gridReward;                         
    public UILabel labelEffectTime;                    
    public UIButton btnNext;                          
    public UIButton btnPre;                           
    public UIButton btnChageSkin;                    
    public UIButton helpButton;
    public UILabel labelNext;                         
    public UILabel labelUpgradeDes;                   
    public UILabel labelUpgradeDes1;  
    public HelpPanel helpPanel;               
    public UISprite knifeSkinName;                       
    public List<EventDelegate> onUpgradeStar;          
    public List<EventDelegate> onUpgradeStage;         
    public Transform knifePos;                        
    public GameObject canUpgradeRoot;                 
    public GameObject notCanUpgradeRoot;              
    public OpenClosePanel chosePanel;
    /// <summary>
    /// 关闭panel
    /// </summary>
    public UIButton btnClose;                    
    /// <summary>
    /// Template icon: the first ItemIconInfo under gridReward, cloned when an upgrade needs more
    /// items than there are icons.
    /// </summary>
    ItemIconInfo _rewardIcon;
    /// <summary>
    /// 升级按钮
    /// </summary>
    public UIButton btnUpgrade;

    OpenClosePanel _openClosePanel;
    /// <summary>
    /// Stage currently previewed; 0 means none has been selected since the panel last closed.
    /// </summary>
    int _curStage;
    /// <summary>
    /// All cost icons under gridReward, clones included, reused in order by UpdateUpgradeCostItem.
    /// </summary>
    List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();
    OpenClosePanel _rechargePanel;

    private int CurStage
    {
        set
        {
            // Setting the same stage does nothing, and setting 0 only stores it. After Clear, the
            // next real stage therefore always counts as a change and refreshes ShowStage and the
            // buttons.
            if (_curStage == value)
            {
                return;
            }
            _curStage = value;

            if(_curStage == 0)
            {
                return;
            }
            KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;
            knifeMgr.ShowStage = _curStage;
            UpdateSoulEffect(_curStage);
        }

        get
        {
            return _curStage;
        }
    }

    void Awake()
    {
        if(knifeStar == null || btnUpgrade == null || gridReward == null || btnClose == null || chosePanel == null || curAttr == null || nextAttr == null || btnNext == null || btnPre == null || labelNext == null || labelUpgradeDes == null || canUpgradeRoot == null || notCanUpgradeRoot == null || labelUpgradeDes1 == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("KnifePanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnPanelCloseStart;
        chosePanel.OnCloseFinishedEvent += OnSpawanKnife;

        // Collects the icons already placed under the grid; reading the template next requires at
        // least one.
        gridReward.GetComponentsInChildren<ItemIconInfo>(_rewardList);
        _rewardIcon = _rewardList[0];
        
        EventDelegate.Add(btnUpgrade.onClick, OnUpgrade);
        EventDelegate.Add(btnPre.onClick, OnPre);
        EventDelegate.Add(btnNext.onClick, OnNext);
        EventDelegate.Add(btnChageSkin.onClick, OnOpenChageSkinPanel);
        EventDelegate.Add(btnClose.onClick, OpenMainPanel);
        EventDelegate.Add(helpButton.onClick, OpenHelpPanel);

        GameManager gameManager = Singleton<GameManager>.Instance;
        KnifeMgr knifeMgr = gameManager.KnifeMgr;
       
        knifeMgr.OnKnifeChangeEvent += OnOnKnifeChange;
        knifeMgr.KnifeSkinStagechangeEvent += UpdateKnifeSkinName;
        knifeMgr.KnifeSkinStagechangeEvent += UpDatePrewKnife;
        
        // Whenever the recharge panel starts opening while this panel is open, this panel closes.
        _rechargePanel = Singleton<UIManager>.Instance.GetPanel(PanelType.ReChargeSoulPanel);
        _rechargePanel.OnOpenStartEvent += OnRechargePanelOpen;
    }

    void OnPre()
    {
        // Stage 1 is the lowest stage that can be previewed; each step respawns the preview for
        // the new stage.
        if(CurStage > 1)
        {
            CurStage--;
            Singleton<GameManager>.Instance.KnifeMgr.SpawanPreviewKnife(KnifeId(), knifePos.localPosition);
        }
    }

    void OnOpenChageSkinPanel()
    {
        ClosePreview();
        chosePanel.OpenPanel();
    }

    void OnNext()
    {
        int curStarLevel = Singleton<GameManager>.Instance.KnifeMgr.CurStage;
        int curStage = CurStage;
        bool IsSkinMax = curStage == KnifeMgr.MaxStage;
        // Allows browsing one stage past the knife's own. With the knife at stage 3, viewing 3
        // moves to 4, but at 4 the check fails; once the selected stage is MaxStage, no further
        // step is taken.
        if (curStage <= curStarLevel && !IsSkinMax)
        {
            CurStage++;
            Singleton<GameManager>.Instance.KnifeMgr.SpawanPreviewKnife(KnifeId(), knifePos.localPosition);
        }
    }

    public int KnifeId()
    {
        // Packs the skin id and stage into one id; for example, skin 12 at stage 3 gives 120003.
        return Singleton<GameManager>.Instance.KnifeMgr.CurKnifeSkinId * 10000 + CurStage;
    }

    void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;

        if (gameManager != null)
        {        
            gameManager.KnifeMgr.OnKnifeChangeEvent -= OnOnKnifeChange;
            gameManager.KnifeMgr.KnifeSkinStagechangeEvent -= UpdateKnifeSkinName;
            gameManager.KnifeMgr.KnifeSkinStagechangeEvent -= UpDatePrewKnife;
        }

        if(_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _openClosePanel.OnCloseStartEvent -= OnPanelCloseStart;
            chosePanel.OnCloseFinishedEvent -= OnSpawanKnife;
        } 
        
        if(_rechargePanel != null)
        {
            _rechargePanel.OnOpenStartEvent -= OnRechargePanelOpen;
        }
    }

    void OnRechargePanelOpen(object param)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        OpenMainPanel();
    }

    /// <summary>
    /// Ignored while closed. Costs and attributes refresh first, and the previewed stage snaps back
    /// to the knife's own. A star-up then runs onUpgradeStar; any other change runs onUpgradeStage
    /// and respawns the preview.
    /// </summary>
    void OnOnKnifeChange(KnifeChangeType type)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateUpgradeCostItem();
        UpdateAttr();

        KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;
        CurStage = knifeMgr.CurStage;

        if (type == KnifeChangeType.Starup)
        {
            EventDelegate.Execute(onUpgradeStar);
        }
        else
        {
            EventDelegate.Execute(onUpgradeStage);
            //升级之后舞台上的stage未更新
            Singleton<GameManager>.Instance.KnifeMgr.SpawanPreviewKnife(KnifeId(), knifePos.localPosition);
        }
    }

    /// <summary>
    /// Whether or not UpDatePrewKnife already set the stage, CurStage is set and the preview
    /// spawned again here. The stage display is then drawn from KnifeMgr.ShowStage, because the
    /// setter skips that step when the stage has not changed.
    /// </summary>
    void OnPanelStartOpen(object param)
    {
        UpdateUpgradeCostItem();
        UpdateKnifeSkinName();
        UpdateAttr();
        UpDatePrewKnife();
        
        knifeStar.Init();

        GameManager gameManager = Singleton<GameManager>.Instance;

        CurStage = gameManager.KnifeMgr.CurStage;
        gameManager.KnifeMgr.SpawanPreviewKnife(KnifeId(), knifePos.localPosition);

        UpdateSoulEffect(gameManager.KnifeMgr.ShowStage);
    }

    void OnSpawanKnife()
    {
        if (!_openClosePanel.IsOpened)
        {
            return; // the skin panel closed after the knife panel (as a level starts): no stage to show the knife on
        }
        Singleton<GameManager>.Instance.KnifeMgr.SpawanPreviewKnife(KnifeId(), knifePos.localPosition);
    }

    /// <summary>
    /// Resetting to 0 lets the next open refresh the stage display even when the knife's stage is
    /// unchanged.
    /// </summary>
    void OnPanelCloseStart()
    {
        Clear();
        ClosePreview();
    }

    private void ClosePreview()
    {
        Singleton<GameManager>.Instance.KnifeMgr.RemovePreviewKnife();
    }

    void Clear()
    {
        CurStage = 0;
    }

    void UpdateSoulEffect(int curSelectStage)
    {
        int curStarLevel = Singleton<GameManager>.Instance.KnifeMgr.CurStage;

        // Button visibility mirrors the OnPre and OnNext limits. Previous hides at stage 1; next
        // hides at the knife's stage plus one, or at the knife's own stage once it is MaxStage.
        // For example, with the knife at 3 and below max, selecting 4 hides next.
        btnPre.gameObject.SetActive(curSelectStage != 1);

        bool IsSkinMax = curStarLevel == KnifeMgr.MaxStage;
        int max = IsSkinMax ? curStarLevel : curStarLevel + 1;
        btnNext.gameObject.SetActive(curSelectStage != max);

        // The label sits at its original position when the selected stage is the knife's own, and
        // at the center otherwise. At MaxStage its text shows only the selected stage; below it,
        // the text shows both the selected stage and the knife's stage.
        bool IsSelectCur = curSelectStage == curStarLevel;
        labelEffectTime.transform.localPosition = IsSelectCur ? labelTimeOriginlPos : labelTimeCenterPos;      
        if (IsSkinMax)
        {
            labelEffectTime.text = string.Format(LanUtil.GetLanStr(101270), curSelectStage);
        }
        else
        {
            labelEffectTime.text = string.Format(LanUtil.GetLanStr(101326), curSelectStage, curStarLevel);  
        }
    }

    void UpDatePrewKnife()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // While the skin chooser is open the preview stays removed; the chooser's close event
        // spawns it again through OnSpawanKnife.
        if(chosePanel.IsOpened)
        {
            return;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        CurStage = gameManager.KnifeMgr.CurStage;
        gameManager.KnifeMgr.SpawanPreviewKnife(KnifeId(), knifePos.localPosition);
    }

    void UpdateKnifeSkinName()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        
        int skinId = Singleton<GameManager>.Instance.KnifeMgr.CurKnifeSkinId;

        KnifeSkinConfig skinConfig = KnifeMgr.GetKnifeSkinConfig(skinId);

        ResourceConfig resourceConfig = null;

        // The sprite name comes from the skin config; if no resource config is found, the name
        // sprite keeps its previous state.
        ResourceConfig.Resource resouce = ResourceConfig.GetResource(ResourceConfig.ResourceType.Knife, skinConfig.ModleNameSpr, out resourceConfig);

        if (resourceConfig != null)
        {
            knifeSkinName.gameObject.SetActive(true);
            knifeSkinName.atlas = resourceConfig.IconAtlas;
            knifeSkinName.spriteName = resouce.iconSprite;
            knifeSkinName.MakePixelPerfect();
        }
    }

    void UpdateUpgradeCostItem()
    {
        int curKnifeId = Singleton<GameManager>.Instance.KnifeMgr.CurKnifeId;
        KnifeConfig config = KnifeMgr.GetknifeConfig(curKnifeId);
        int i = 0;
        // One icon per required item, showing how many the player owns against how many are
        // needed. With 2 needs and 3 icons, the third icon is hidden; with 4 needs and 3 icons, a
        // fourth is cloned.
        foreach (var need in config.NeedItem)
        {
            ItemIconInfo view = GetItemIcon(i);
            int count = ItemUtil.GetItemCount(need.id);
            view.SetItem(need.id, count, need.count, null, 0);
            ++i;
        }
        // Hides every icon past the last need; the loop reuses the name count for the list size.
        for (int count = _rewardList.Count; i < count; ++i)
        {
            _rewardList[i].gameObject.SetActive(false);
        }
        // Lays out the grid again after icons were shown, hidden or added.
        gridReward.Reposition();
    }

    void UpdateAttr()
    {
        KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;

        // isMaxLevel switches between the upgrade and max-level layouts and hides the next-level
        // column; the star check only chooses the label texts.
        bool isMaxLevel = knifeMgr.IsMaxLevel;
        curAttr.Init(knifeMgr.Attributes, knifeMgr.CurKnifeId);
        nextAttr.Init(knifeMgr.NextAttributes, knifeMgr.GetNextLevelId(knifeMgr.CurKnifeId));

        bool isStarMaxLevel = knifeMgr.IsCurMaxStar;
        labelNext.text = isStarMaxLevel ? LanUtil.GetLanStr(4368) : LanUtil.GetLanStr(4369);
        labelUpgradeDes.text = isStarMaxLevel ? LanUtil.GetLanStr(4370) : LanUtil.GetLanStr(4371);
        labelUpgradeDes1.text = isStarMaxLevel ? LanUtil.GetLanStr(4374) : LanUtil.GetLanStr(4375);

        canUpgradeRoot.SetActive(!isMaxLevel);
        notCanUpgradeRoot.SetActive(isMaxLevel);

        // At max level the current attributes move to the center position, because the next-level
        // column is hidden.
        Vector3 pos = isMaxLevel ? curAttrCenterPos : curAttrOriginlPos;
        curAttr.transform.localPosition = pos;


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

    /// <summary>
    /// Returns the icon at index and activates it. Past the end of the list, it clones the template
    /// with the template's parent, position, rotation and scale, and keeps the clone in _rewardList
    /// for later calls.
    /// </summary>
    private ItemIconInfo GetItemIcon(int index)
    {
        ItemIconInfo res = null;

        if (index < _rewardList.Count)
        {
            res = _rewardList[index];
        }
        else
        {
            Transform trans = _rewardIcon.transform;
            res = Instantiate(_rewardIcon, trans.position, trans.rotation);
            res.transform.parent = trans.parent;
            res.transform.localScale = trans.localScale;
            _rewardList.Add(res);
        }
        res.gameObject.SetActive(true);
        return res;
    }

    void OnUpgrade()
    {
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        GameManager gameManager = Singleton<GameManager>.Instance;
        KnifeMgr knifeMgr = gameManager.KnifeMgr;

        // Only ItemNotEnough is handled here, with a yes/no prompt; other results show nothing
        // from this method.
        KnifeUpResult result = knifeMgr.UpgradeKnife();
        if (result == KnifeUpResult.ItemNotEnough)
        {
            alertMgr.OpenYesOrNoPanel(LanUtil.GetLanStr(4378), OnRechargeCallBack);
        }
    }

    /// <summary>
    /// Only a yes answer shows the follow-up tip.
    /// </summary>
    void OnRechargeCallBack(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        alertMgr.OpenSimpleTips(LanUtil.GetLanStr(4377));
    }

    public void OpenHelpPanel()
    {
        helpPanel.SetContent(LanUtil.GetLanStr(101271));
    }

    /// <summary>
    /// Despite its name, this closes KnifePanel through the main scene UI manager, and does nothing
    /// when no manager exists.
    /// </summary>
    public void OpenMainPanel()
    {
        MainSceneUIManager manager = SceneSingleton<MainSceneUIManager>.Instance;
        if (manager != null)
        {
            manager.ClosePanel(PanelType.KnifePanel);
        }
    }
}
