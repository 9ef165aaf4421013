/*
 * Hosts the ranking window: five toggles, each paired with an OpenClosePanel sub-panel for one
 * ranking type, plus the reward point label, the claim button and the ranking shop button. When a
 * toggle changes, its handler either sets the current rank type in CharacterRankMgr and opens its
 * sub-panel, or closes that sub-panel; sub-panels only open while this window is open. Opening the
 * window selects player power, and closing it resets the current type to None. CharacterRankMgr
 * events refresh the reward point label and show a tip when points are received, but only while
 * the window is open.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class RankingPanel : MonoBehaviour
{
    public UIToggle characterWinToggle;
    public UIToggle characterPowerToggle;
    public UIToggle playerPowerToggle;
    public UIToggle playerLevelToggle;
    public UIToggle gangBattleToggle;

    public OpenClosePanel characterWinPanel;
    public OpenClosePanel characterPowerPanel;
    public OpenClosePanel playerPowerPanel;
    public OpenClosePanel playerLevelPanel;
    public OpenClosePanel gangBattlePanel;

    public UIButton rankShopBtn;
    public UIButton getRewardBtn;
    public UILabel rankAwardPointLab;
    public UILabel rankAwardNoticeLab;
    public UILabel refreshNoticeLab;

    /// <summary>
    /// The OpenClosePanel on this object; every toggle handler checks its IsOpened before opening a
    /// sub-panel.
    /// </summary>
    private OpenClosePanel _openClose;

    void Awake()
    {
        if (characterPowerToggle == null
            || playerPowerToggle == null
            || playerLevelToggle == null
            || characterWinToggle == null
            || characterPowerPanel == null
            || playerPowerPanel == null
            || playerLevelPanel == null
            || characterWinPanel == null
            || rankAwardPointLab == null
            || refreshNoticeLab == null
            || rankAwardNoticeLab == null)
        {
            if (Global.DEBUG) Debug.LogWarning("RankingPanel bind error");
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        _openClose.OnCloseFinishedEvent += OnCloseFinish;

        EventDelegate.Add(rankShopBtn.onClick, OnOpenRankShop);
        EventDelegate.Add(getRewardBtn.onClick, OnGetRankReward);
        EventDelegate.Add(characterPowerToggle.onChange, OnCharacterPowerClick);
        EventDelegate.Add(playerPowerToggle.onChange, OnPlayerPowerClick);
        EventDelegate.Add(playerLevelToggle.onChange, OnPlayerLevelClick);
        EventDelegate.Add(characterWinToggle.onChange, OnCharacterWinClick);
        EventDelegate.Add(gangBattleToggle.onChange, OnGangBattleClick);

        rankAwardNoticeLab.text = LanUtil.GetLanStr(6922);

        GameManager gameMgr = GameManager.Instance;
        gameMgr.CharacterRankMgr.OnRankAwardPointChangedEvent += OnRankAwardPointChanged;
        gameMgr.CharacterRankMgr.OnReceiveRankAwardPointEvent += OnReceiveRankAwardPoint;
    }

    void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.CharacterRankMgr.OnRankAwardPointChangedEvent -= OnRankAwardPointChanged;
            gameMgr.CharacterRankMgr.OnReceiveRankAwardPointEvent -= OnReceiveRankAwardPoint;
        }
    }

    void OnOpenStart(object param)
    {
        // An already-selected player power tab is opened directly here. Otherwise, turning its
        // toggle on leaves the opening to OnPlayerPowerClick through onChange.
        if (playerPowerToggle.value)
        {
            GameManager.Instance.CharacterRankMgr.SetCurRankType(RankType.PlayerPower);
            playerPowerPanel.Open();
            UpdateRefreshNotice();
        }
        else
        {
            playerPowerToggle.value = true;
        }

        UpdateRankAwardPoint();
    }

    void OnCloseFinish()
    {
        // Clearing the type on close means no rank type stays current while the window is hidden.
        GameManager.Instance.CharacterRankMgr.SetCurRankType(RankType.None);
    }

    void OnOpenRankShop()
    {
        MainSceneUIManager mainUIMgr = MainSceneUIManager.Instance;
        // Opens the ranking shop through the main scene's target-system routing, with all three
        // parameters set to zero; outside the main scene UI nothing happens.
        if (mainUIMgr != null)
        {
            TargetSystem ts = new TargetSystem();
            ts.systemType = (int)SystemType.RankingShop;
            ts.param1 = 0;
            ts.param2 = 0;
            ts.param3 = 0;
            mainUIMgr.OpenTargetSystem(ts);
        }
    }

    void OnGetRankReward()
    {
        CharacterRankMgr rankMgr = GameManager.Instance.CharacterRankMgr;
        // The claim is requested only when there are points; UpdateRankAwardPoint also disables
        // the button at zero.
        if (rankMgr.CurRankAwardPoint > 0)
        {
            rankMgr.ReqGetRankAwardPoint();
        }
    }

    /// <summary>
    /// Every tab handler follows the same pattern. UIToggle.current is the toggle that fired. When
    /// it switches on while the window is open, the handler sets the rank type before opening the
    /// sub-panel, because UpdateRefreshNotice reads that type. Switching off, or any change while
    /// the window is closed, closes the sub-panel instead.
    /// </summary>
    void OnCharacterWinClick()
    {
        if (UIToggle.current.value && _openClose.IsOpened)
        {
            GameManager.Instance.CharacterRankMgr.SetCurRankType(RankType.CharacterWinRate);
            characterWinPanel.Open();
            UpdateRefreshNotice();
        }
        else
        {
            characterWinPanel.Close();
        }
    }

    /// <summary>
    /// Same pattern as OnCharacterWinClick, applied to the character power tab.
    /// </summary>
    void OnCharacterPowerClick()
    {
        if (UIToggle.current.value && _openClose.IsOpened)
        {
            GameManager.Instance.CharacterRankMgr.SetCurRankType(RankType.CharacterPower);
            characterPowerPanel.Open();
            UpdateRefreshNotice();
        }
        else
        {
            characterPowerPanel.Close();
        }
    }

    void OnPlayerPowerClick()
    {
        if (UIToggle.current.value && _openClose.IsOpened)
        {
            GameManager.Instance.CharacterRankMgr.SetCurRankType(RankType.PlayerPower);
            playerPowerPanel.Open();
            UpdateRefreshNotice();
        }
        else
        {
            playerPowerPanel.Close();
        }
    }

    void OnPlayerLevelClick()
    {
        if (UIToggle.current.value && _openClose.IsOpened)
        {
            GameManager.Instance.CharacterRankMgr.SetCurRankType(RankType.PlayerLevel);
            playerLevelPanel.Open();
            UpdateRefreshNotice();
        }
        else
        {
            playerLevelPanel.Close();
        }
    }

    /// <summary>
    /// Same pattern for the gang battle tab; its notice comes from the final branch of
    /// UpdateRefreshNotice.
    /// </summary>
    void OnGangBattleClick()
    {
        if (UIToggle.current.value && _openClose.IsOpened)
        {
            GameManager.Instance.CharacterRankMgr.SetCurRankType(RankType.GangBattle);
            gangBattlePanel.Open();
            UpdateRefreshNotice();
        }
        else
        {
            gangBattlePanel.Close();
        }
    }

    void OnRankAwardPointChanged()
    {
        // Changes that arrive while closed are skipped; OnOpenStart reads the current points on
        // the next open.
        if (!_openClose.IsOpened) return;

        UpdateRankAwardPoint();
    }

    void OnReceiveRankAwardPoint()
    {
        // The received tip only shows while the window is open; points that arrive while it is
        // closed produce no tip later.
        if (!_openClose.IsOpened) return;

        AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(6906));
    }

    void UpdateRankAwardPoint()
    {
        int curRewardPoint = GameManager.Instance.CharacterRankMgr.CurRankAwardPoint;
        rankAwardPointLab.text = string.Format(LanUtil.GetLanStr(2004), curRewardPoint);
        // The claim button is enabled only for a positive balance, which matches the check in
        // OnGetRankReward.
        getRewardBtn.isEnabled = curRewardPoint > 0;
    }

    void UpdateRefreshNotice()
    {
        RankType curRankType = GameManager.Instance.CharacterRankMgr.CurRankType;
        // Picks the refresh notice for the current type; GangBattle and None share the text in the
        // last branch.
        if (curRankType == RankType.CharacterWinRate)
        {
            refreshNoticeLab.text = LanUtil.GetLanStr(6908);
        }
        else if (curRankType == RankType.CharacterPower)
        {
            refreshNoticeLab.text = LanUtil.GetLanStr(6909);
        }
        else if (curRankType == RankType.PlayerPower)
        {
            refreshNoticeLab.text = LanUtil.GetLanStr(6910);
        }
        else if (curRankType == RankType.PlayerLevel)
        {
            refreshNoticeLab.text = LanUtil.GetLanStr(6911);
        }
        else
        {
            refreshNoticeLab.text = LanUtil.GetLanStr(6924);
        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void ClosePanel()
    {
        // Closes the window through MainSceneUIManager by its panel type rather than through this
        // object's OpenClosePanel; outside the main scene it does nothing.
        MainSceneUIManager mainUIMgr = MainSceneUIManager.Instance;
        if (mainUIMgr != null)
        {
            mainUIMgr.ClosePanel(PanelType.RankingPanel);
        }
    }
}
