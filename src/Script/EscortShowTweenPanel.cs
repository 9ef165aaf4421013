/*
 * Drives the escort setup panel: it shows the escort's star quality, the reward cargo for the
 * selected system type and the chosen soul resonance icons, and it offers buttons to raise stars
 * and to start the escort. Awake wires up the manager events, the panel-open event, the button
 * clicks and the cargo item selections, and OnDestroy removes them. Opening the panel runs OnInit,
 * which picks the first reward entry as the default selection, rebuilds the cargo items and
 * labels, and paints the stars. When the star count changes, every star is grayed and then
 * revealed one at a time by a timer, after which UpdateStar repaints them from the real star
 * count. The selected system type, _curSelect, is shared state: UpdateCargoInfo sets it and the
 * start button sends it.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class EscortShowTweenPanel : MonoBehaviour
{
    public UILabel allStarCost;
    public UILabel onceStartCost;
    public UIButton allStartBtn;
    public UIButton onceBtn;

    public UILabel cargoName;
    public UILabel cargoTime;
    public UILabel cargoNum;
    public UIButton goEscort;
    public EscortSelectCharacter selectCharacter;

    public UIEventTrigger soulResonance;
    public List<SoulResonanceIco> selfSoulResonanceIcoList;
    public List<EscortCargoItem> escortCargoItemList;
	/// <summary>
	/// Must hold exactly as many sprites as the configured MaxStar, or RefeshStartNum stops before
	/// it updates any labels or buttons.
	/// </summary>
	public List<UISprite> starList = new List<UISprite>();
    /// <summary>
    /// Seconds between ticks of the star reveal timer started in ShowStar.
    /// </summary>
    public float starInterval = 0.2f;
    public UIGrid escortCargoGrid;
    /// <summary>
    /// Lookup table for GetBagImg, matched on both system type and star count.
    /// </summary>
    public EscorImg[] imgList;

    [System.Serializable]
    public struct EscorImg
    {
        public SystemType systemType;
        public string imgSprite;
        public int star;
    }

    OpenClosePanel _openClosePanel;
    /// <summary>
    /// Holds the running star reveal timer, or null when none is running.
    /// </summary>
    TimerEvent _timer;
    /// <summary>
    /// Changes only when UpdateCargoInfo finds a base reward for the requested system, so an
    /// unknown system leaves the previous selection in place.
    /// </summary>
    SystemType _curSelect;
    /// <summary>
    /// Index of the next star that OnUpdateStar will un-gray.
    /// </summary>
    int _starIndex;

    void Awake()
    {
        // This check only writes a log in debug builds and does not stop the rest of Awake.
        if (allStarCost == null || onceStartCost == null
            || allStartBtn == null || onceBtn == null
            || cargoName == null || cargoTime == null || cargoNum == null
            || goEscort == null || selectCharacter == null
            || soulResonance == null || escortCargoGrid == null)
        {
            if (Global.DEBUG)
                Debug.LogError("EscortShowTweenPanel component not bind!");
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        EscortMgr escortMgr = gameMgr.EscortMgr;
        // These handlers stay subscribed for the whole component lifetime, so OnInit and
        // OnRefeshStartNum check IsOpened themselves.
        escortMgr.InitEvent += OnInit;
        escortMgr.RefeshStartNumEvent += OnRefeshStartNum;

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        EventDelegate.Add(allStartBtn.onClick, AllStartBtnClick);
        EventDelegate.Add(onceBtn.onClick, OnceStartClick);
        EventDelegate.Add(goEscort.onClick, GoEscortClick);
        EventDelegate.Add(soulResonance.onClick, OpenSoulResonanceSelelctPanel);

        for (int i = 0; i < escortCargoItemList.Count; i++)
        {
            escortCargoItemList[i].SelectEvent += OnSelect;
        }
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        //管理器里的事件
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The GameManager singleton may already be gone when this object is destroyed during
        // shutdown.
        if (gameMgr != null)
        {
            EscortMgr escortMgr = gameMgr.EscortMgr;
            escortMgr.InitEvent -= OnInit;
            escortMgr.RefeshStartNumEvent -= OnRefeshStartNum;
        }

        for (int i = 0; i < escortCargoItemList.Count; i++)
        {
            escortCargoItemList[i].SelectEvent -= OnSelect;
        }
    }

    void OnPanelOpenStart(object param)
    {
        // Each time the panel opens, it is rebuilt from the manager's current data.
        OnInit();
        selectCharacter.InitDiscoveryCharacterStatus();
    }

    void OnSelect(SystemType systemType)
    {
        // The cargo info is updated before the highlight, so _curSelect changes only when a reward
        // exists for the clicked system.
        UpdateCargoInfo(systemType);
        SelectItem(systemType);
    }

    void SelectItem(SystemType systemType)
    {
        for (int i = 0; i < escortCargoItemList.Count; i++)
        {
            EscortCargoItem item = escortCargoItemList[i];
            if (!item.IsOpen)
                continue;

            item.SelectItem(systemType);
        }
    }

    void OnInit()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpDateShoseCharater();

        //默认选中的护送信息

        List<EscortRewardBase> baseRewardList = Singleton<GameManager>.Instance.EscortMgr.EscortMainDetailInfo.GetRewardBase();
        // The first reward entry becomes the default selection; if the list is empty, _curSelect
        // keeps whatever value it had before.
        if (baseRewardList.Count > 0)
        {
            _curSelect = (SystemType)baseRewardList[0].System;
        }
        else
        {
            if (Global.DEBUG)
                Debug.LogWarning("baseRewardList is empty");
        }

        if (_curSelect != SystemType.None)
        {
            UpdateCargoInfo(_curSelect);
        }

        // InitSelectItem must run before SelectItem so each item has its system assigned before
        // the highlight is applied.
        UpdateSoulResonance();
        InitSelectItem();
        SelectItem(_curSelect);
        RefeshStartNum();
        UpdateStar();
    }

    void InitSelectItem()
    {
        EscortMgr escortMgr = Singleton<GameManager>.Instance.EscortMgr;

        List<EscortRewardBase> list = escortMgr.EscortMainDetailInfo.GetRewardBase();
        // Items beyond the reward count are cleared; for example, with 4 items and 2 rewards,
        // items 2 and 3 get SystemType.None and no image.
        for (int i = 0; i < escortCargoItemList.Count; i++)
        {
            EscortCargoItem item = escortCargoItemList[i];
            if (i < list.Count)
            {
                SystemType system = (SystemType)list[i].System;
                string bagImg = GetBagImg(system, escortMgr.EscortMainDetailInfo.StarNum);
                item.Init(system, bagImg);
            }
            else
            {
                item.Init(SystemType.None, null);
            }
        }

        // Lays out the grid again after the items change.
        escortCargoGrid.Reposition();
    }

    string GetBagImg(SystemType system, int star)
    {
        // Returns the first entry whose system and star both match, or an empty string if none
        // does.
        for (int i = 0; i < imgList.Length; i++)
        {
            EscorImg escorImg = imgList[i];
            if (escorImg.systemType == system && escorImg.star == star)
            {
                return escorImg.imgSprite;
            }
        }

        if (Global.DEBUG)
            Debug.LogWarning(string.Format("Can't find BagImg system:{0} star:{1}", system ,star));
        return string.Empty;
    }

    void OpenSoulResonanceSelelctPanel()
    {
        GameManager _gameMgr = Singleton<GameManager>.Instance;

        bool hasUnlockSoulResonance = _gameMgr.SoulResonanceMgr.HasUnlockedSoulResonance();
        if (!hasUnlockSoulResonance)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(102051), null);
            return;
        }

        SelectSoulResonanceMgr selectSoulResonanceMgr = _gameMgr.SelectSoulResonanceMgr;
        // Subscribes just before the selection panel opens; the handler unsubscribes itself on
        // either answer, so each opening adds one handler.
        selectSoulResonanceMgr.ConfirmSelectEvent += OnConfimSelectSoulResonance;

        UIManager uiMgr = Singleton<UIManager>.Instance;
        // Passes the current resonance ids to the selection panel.
        uiMgr.OpenPanel(PanelType.SoulResonanceSelectPanel, false, _gameMgr.EscortMgr.SoulResonanceIds, null);
    }

    void OnConfimSelectSoulResonance(bool isConfirm)
    {
        SelectSoulResonanceMgr selectSoulResonanceMgr = Singleton<GameManager>.Instance.SelectSoulResonanceMgr;
        // Unsubscribes before checking the answer, so a cancel also removes the handler.
        selectSoulResonanceMgr.ConfirmSelectEvent -= OnConfimSelectSoulResonance;
        if (!isConfirm)
            return;

        GameManager _gameMgr = Singleton<GameManager>.Instance;
        List<int> killSoulResonanceIds = _gameMgr.SelectSoulResonanceMgr.SoulResonanceList;

        // Stores the selection manager's list object itself in the escort manager, not a copy made
        // here.
        _gameMgr.EscortMgr.SoulResonanceIds = killSoulResonanceIds;
        UpdateSoulResonance();
    }

    void ClearTimer()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    void ShowStar()
    {
        // Resets the reveal index and grays every star before the animation starts.
        _starIndex = 0;
        Material grayMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
        for (int i = 0; i < starList.Count; i++)
        {
            starList[i].CustomMaterial = grayMaterial;
        }

        ClearTimer();
		// Asks for starList.Count + 1 ticks; with 5 stars that is 6 ticks, and the last one
		// reveals nothing because OnUpdateStar guards the index.
		_timer = Singleton<TimerEventMgr>.Instance.Add(0, OnUpdateStar, OnUpdateRewardComplete, starList.Count + 1, starInterval, TimeType.Unscaled);
    }

    void OnUpdateStar()
    {
        if (Global.DEBUG)
            Debug.Log(string.Format("_starIndex:{0}", _starIndex));

        if (_starIndex < starList.Count)
        {
            // Every star is revealed here, whatever the real star count; OnUpdateRewardComplete
            // grays the extra ones afterward.
            starList[_starIndex].CustomMaterial = null;
        }
        _starIndex++;
    }

    void OnUpdateRewardComplete()
    {
        ClearTimer();
        // Repaints the stars from StarNum once the reveal ends, so stars above the real count turn
        // gray again.
        UpdateStar();
    }

    void UpdateSoulResonance()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        SoulResonanceMgr soulResonanceMgr = gameMgr.SoulResonanceMgr;

        // When the soul resonance system is closed, the trigger is hidden and the icons are left
        // as they are.
        if (soulResonanceMgr.IsSystemOpen)
        {
            soulResonance.gameObject.SetActive(true);
            UpdateSelfSoulResonanceList();
        }
        else
        {
            soulResonance.gameObject.SetActive(false);
        }
    }

    void UpdateSelfSoulResonanceList()
    {
        List<int> soulResonanceList = Singleton<GameManager>.Instance.EscortMgr.SoulResonanceIds;
        for (int i = 0; i < selfSoulResonanceIcoList.Count; i++)
        {
            // Selected ids fill the icon slots in order, and any remaining slots are reset to
            // empty.
            if (i < soulResonanceList.Count)
            {
                int soulResonanceId = soulResonanceList[i];
                SoulResonanceIco soulResonanceIco = selfSoulResonanceIcoList[i];
                soulResonanceIco.UpdateSoulResonance(soulResonanceId, 0);
            }
            else
            {
                selfSoulResonanceIcoList[i].ResetEmptySkill();
            }
        }
    }

    void UpDateShoseCharater()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;

        // The character select panel opens only while the escort panel is open.
        if (uiMgr.IsPanelOpend(PanelType.EscortPanel))
        {
            uiMgr.OpenPanel(PanelType.CharacterSelectPanel, false, null, null);
        }
    }
    #region 按钮事件
    //开始按钮点击事件
    void GoEscortClick()
    {
        EscortMgr escortMgr = Singleton<GameManager>.Instance.EscortMgr;

        // Only the two failure results below show a tip; any other result does nothing here.
        EscortMgr.EscortGo go = escortMgr.ReqStartTransport(_curSelect);
        if (go == EscortMgr.EscortGo.NotEnoughChar)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101525), null);
        }
        else if (go == EscortMgr.EscortGo.EscoerNotEnough)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101526), null);
        }
    }
    #endregion 按钮事件

    #region 品质星级
    void OnRefeshStartNum()
    {
        // Both the star labels and the reveal animation are skipped while the panel is closed.
        if (!_openClosePanel.IsOpened)
            return;

        RefeshStartNum();
        ShowStar();
    }

    void RefeshStartNum()
    {
        EscortBoundedSetting setting = EscortMgr.GetThroughBoundedSetting();
        int maxStar = setting.MaxStar;

        int uiMaxStar = starList.Count;
        // If the star sprites do not match MaxStar, the cost labels, button states and cargo items
        // stay unchanged.
        if (uiMaxStar != maxStar)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("UI start count:{0} can't match maxStar:{1}", uiMaxStar, maxStar));
            return;
        }
     
        EscortMgr escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        EscortMainDetailInfo escortInfo = escortMgr.EscortMainDetailInfo;
        allStarCost.text = string.Format(LanUtil.GetLanStr(101096), escortInfo.AllStartCost);

        // While a free refresh is available, a free label replaces the single refresh cost.
        if (escortMgr.CanFreeRefreshStar)
        {
            onceStartCost.text = LanUtil.GetLanStr(101097);
        }
        else
        {
            onceStartCost.text = string.Format(LanUtil.GetLanStr(101109), escortInfo.OnceCost);
        }

        // At the maximum star count, both star buttons are disabled.
        bool isMaxStar = maxStar == escortInfo.StarNum;
        allStartBtn.isEnabled = !isMaxStar;
        onceBtn.isEnabled = !isMaxStar;

        // Bag images and cargo text depend on StarNum, so both are rebuilt after a star change.
        InitSelectItem();
        UpdateCargoInfo(_curSelect);
    }

    /// <summary>
    /// 显示品质
    /// </summary>
    void UpdateStar()
    {
        EscortMgr escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        EscortMainDetailInfo escortInfo = escortMgr.EscortMainDetailInfo;
        Material grayMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
        for (int i = 0; i < starList.Count; i++)
        {
            // The first StarNum stars keep their normal material; for example, StarNum 3 with 5
            // sprites leaves indices 0 to 2 in color and grays 3 and 4.
            starList[i].CustomMaterial = i < escortInfo.StarNum ? null : grayMaterial;
        }
    }
    #endregion 品质星级

    #region 货物信息
    //显示货物信息
    void UpdateCargoInfo(SystemType systemType)
    {
        EscortMgr escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        EscortRewardBase baseReward = escortMgr.GetBaseReward((int)systemType);
        // If there is no reward for this system, the labels and _curSelect are left untouched.
        if (baseReward == null)
            return;

        _curSelect = systemType;
        int cargoNameMapId = Singleton<ConfigManager>.Instance.Item.GetConfigById(baseReward.RewardId).ItemName;
        EscortMainDetailInfo escortInfo = escortMgr.EscortMainDetailInfo;
        cargoName.text = string.Format(LanUtil.GetLanStr(101506), escortInfo.StarNum, LanUtil.GetLanStr(cargoNameMapId));

        int totalSeconds = escortInfo.TotalTime;
        string time = StringBuilderExtension.TimeToString6(totalSeconds);
        cargoTime.text = string.Format(LanUtil.GetLanStr(101507), time);

        // RewardRatio is scaled so that 10000 means no bonus, and the bonus part is rounded up;
        // RewardNum 100 with ratio 12500 gives 100 + ceil(25) = 125, and with ratio 8000 gives 100
        // + ceil(-20) = 80.
        int baseRewardNum = baseReward.RewardNum + Mathf.CeilToInt(baseReward.RewardNum * (escortInfo.RewardRatio - 10000) * 0.0001f );
        if (Global.DEBUG)
            Debug.Log(string.Format("baseReward.RewardNum :{0} RewardRatio:{1}", baseReward.RewardNum, escortInfo.RewardRatio));
        cargoNum.text = string.Format(LanUtil.GetLanStr(101508), baseRewardNum, LanUtil.GetLanStr(cargoNameMapId));
    }
    #endregion 货物信息

    #region 全部提升事件
    void AllStartBtnClick()
    {
        EscortMgr escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        EscortMainDetailInfo escortInfo = escortMgr.EscortMainDetailInfo;
        string msg = string.Format(LanUtil.GetLanStr(101518), escortInfo.AllStartCost);

        // The player's answer is passed to RefreshAllStar.
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(msg, RefreshAllStar);
    }

    void RefreshAllStar(bool yesOrNo)
    {
        if (!yesOrNo)
            return;

        RefreshStar(true);
    }
    #endregion 全部提升事件
    
    #region 单次提升事件
    void OnceStartClick()
    {
        EscortMgr escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        EscortMainDetailInfo escortInfo = escortMgr.EscortMainDetailInfo;
        string msg = string.Empty;
        // This message follows the same free-or-cost choice as the onceStartCost label in
        // RefeshStartNum.
        if (escortMgr.CanFreeRefreshStar)
        {
            msg = LanUtil.GetLanStr(101097);
        } 
        else
        {
            msg = string.Format(LanUtil.GetLanStr(101519), escortInfo.OnceCost);
        }

        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(msg, RefreshOneStar);
    }

    void RefreshOneStar(bool yesOrNo)
    {
        if (!yesOrNo)
            return;

        RefreshStar(false);
    }
    #endregion 单次提升事件


    void RefreshStar(bool upAll)
    {
        EscortMgr escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        // Passing true asks for the all-stars refresh and false for a single one; only a
        // SoulNotEnough result is handled here, by opening the recharge notice.
        EscortMgr.LevelUpStarResult result = escortMgr.ReqRefreshStar(upAll);
        if (result == EscortMgr.LevelUpStarResult.SoulNotEnough)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }
}
