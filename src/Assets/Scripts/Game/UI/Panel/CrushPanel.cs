/*
 * Runs the crush activity panel: Awake wires its buttons and subscribes to crush-manager and
 * camp-manager events, and OnDestroy unsubscribes them. Most handlers act only while the panel is
 * opened. A closed flag is mirrored into the game item's IsClose, set by the close event and
 * cleared by a later open event. Each panel open fills the camp subpanel and the duration and rule
 * labels from the crush manager. Reward and exchange-result events open a reward panel or a tip.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 消消乐面板
/// </summary>
public class CrushPanel : MonoBehaviour
{
    public UIButton scoreExchange;
    public UIButton homeBtn;
    public OpenClosePanel _openClosePanel;
    public OpenClosePanel scorePanel;
    public CampBasePanel campPanel;
    public UILabel campDurationLabel;
    public UILabel campRuleLabel;
    public CrushGameItem game;
    
    /// <summary>
    /// True after the activity-close event and false again after a following open event; mirrored
    /// into game.IsClose.
    /// </summary>
    private bool isClose;

    void Awake()
    {
        // The check only logs, and only when Global.DEBUG is set; Awake carries on to the
        // subscriptions either way.
        if (_openClosePanel == null || scoreExchange == null || homeBtn == null || scorePanel == null || campPanel == null || campDurationLabel == null
            || campRuleLabel == null || game == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CrushPanel component not bind!");
            }
        }
        EventDelegate.Add(homeBtn.onClick, OnClickHome);
        EventDelegate.Add(scoreExchange.onClick, OnScoreExchange);
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        CrushMgr mgr = gameMgr.CrushMgr;
        mgr.OnRewardItemShowEvent += OnRewardItemShow;
        mgr.OnPopExchangeResultEvent += OnPopExchangeResult;
        mgr.OnCrushCloseEvent += OnCrushClose;
        mgr.OnCrushOpenEvent += OnCrushOpen;
        gameMgr.CampMgr.SingleCampVoChangedEvent += OnSingleCampVoChanged;
        gameMgr.CampMgr.OnActivityRewardItemsEvent += OnActivityRewardItems;

        // The panel starts in the open state, so OnCrushOpen does nothing until a close event has
        // arrived first.
        isClose = false;
        game.IsClose = false;
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Unsubscription is skipped entirely when the GameManager instance is null.
        if (gameMgr != null)
        {
            gameMgr.CrushMgr.OnRewardItemShowEvent -= OnRewardItemShow;
            gameMgr.CrushMgr.OnPopExchangeResultEvent -= OnPopExchangeResult;
            gameMgr.CrushMgr.OnCrushCloseEvent -= OnCrushClose;
            gameMgr.CrushMgr.OnCrushOpenEvent -= OnCrushOpen;
            gameMgr.CampMgr.SingleCampVoChangedEvent -= OnSingleCampVoChanged;
            gameMgr.CampMgr.OnActivityRewardItemsEvent -= OnActivityRewardItems;
        }
    }

    void OnCrushOpen()
    {
        // Repeated open events while not closed are no-ops.
        if (!isClose) {
            return;
        }
        isClose = false;
        game.IsClose = false;

    }
    void OnCrushClose()
    {
        // The flags are set even when the panel is hidden, so the state is already right the next
        // time it is shown; the prompt appears only while opened.
        isClose = true;
        game.IsClose = true;
        if (!_openClosePanel.IsOpened) { return; }
        Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(101311), OnOkClosePanel, null);
    }

    void OnOkClosePanel(bool isOK)
    {
        OnClickHome();
    }

    void OnClickHome()
    {
        // Leaving is refused while a swap boom is in progress, which also applies to the close
        // confirmation.
        if (game.IsInSwapBoom) { return; }
        MainSceneUIManager mainSceneMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneMgr != null) { mainSceneMgr.ClosePanel(PanelType.CrushPanel); }
    }

    void OnPanelOpenStart(object param)
    {
        // The camp subpanel is opened before Init receives the manager's entrance type.
        campPanel.OpenPanel();
        CrushMgr mgr = Singleton<GameManager>.Instance.CrushMgr;
        campPanel.Init(mgr.EntranceType);
        campDurationLabel.text = mgr.DurationStr;
        campRuleLabel.text = mgr.RuleStr;
    }

    /// <summary>
    /// 某个营地资料更改时，
    /// </summary>
    void OnSingleCampVoChanged(CampVo campVo)
    {
        // Updates arriving while the panel is hidden are dropped; the next open re-inits the
        // subpanel.
        if (!_openClosePanel.IsOpened) { return; }
        campPanel.UpdateInfo(campVo);
    }

    void OnScoreExchange()
    {
        scorePanel.OpenPanel();
    }

    void initValue()
    {
    }

    void OnActivityRewardItems()
    {
        if (!_openClosePanel.IsOpened) { return; }
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // Rewards are filled in only when OpenPanel reports success.
        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
            RewardPanel rewardPanel = panel.GetComponent<RewardPanel>();
            // Items come from CampMgr.RewardItems, since this event carries no list.
            rewardPanel.UpdateReward(Singleton<GameManager>.Instance.CampMgr.RewardItems);
        }
    }

    void OnRewardItemShow(List<ItemInfo> list)
    {
        if (!_openClosePanel.IsOpened) { return; }
        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
            RewardPanel rewardPanel = panel.GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(list);
        }
    }

    void OnPopExchangeResult(CrushMgr.ExChangeResult result)
    {
        if (!_openClosePanel.IsOpened) { return; }
        // Each result maps to one language-string id for a tip; any other result shows nothing.
        if (result == CrushMgr.ExChangeResult.SourceLess)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(801047), null);
        }
        else if (result == CrushMgr.ExChangeResult.CountMax)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2307), null);
        }
        else if (result == CrushMgr.ExChangeResult.SourceLessAndMaxLess)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101110), null);
        }
        else if (result == CrushMgr.ExChangeResult.IdError)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2202), null);
        }
    }
}
