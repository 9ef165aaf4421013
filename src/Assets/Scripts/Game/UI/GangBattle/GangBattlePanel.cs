/*
 * Entry panel for gang battles showing the countdown, the current period text and the open or
 * closed state, refreshed on panel open and on GangBattleMgr events while open. The battle button
 * walks a chain of checks (system unlock, period, lucky gang, applied, apply success) and then
 * opens the apply panel, the target system or the battle info panel. When opponent info is missing
 * before the info panel can open, it subscribes a one-shot handler and requests the data; that
 * handler or closing the panel removes the subscription.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangBattlePanel : MonoBehaviour
{
    #region public member
    public UILabel gangBattleCd;
    public UILabel gangBattlePeriod;
    public GameObject gangBattleNotOpen;
    public GameObject gangBattleOpen;

    public UIButton gangBattleBtn;
    #endregion
    #region private member
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Tracks whether the one-shot opponent-info handler is subscribed, so closing only removes it
    /// when it was added.
    /// </summary>
    private bool _isRegistOpponentEvent;
    #endregion
    #region mono
    void Awake()
    {
        if (gangBattleCd == null
            || gangBattlePeriod == null
            || gangBattleNotOpen == null
            || gangBattleOpen == null
            || gangBattleBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("GangBattleEnterPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        _openClosePanel.OnCloseStartEvent += OnPanelCloseStart;

        EventDelegate.Add(gangBattleBtn.onClick, OnGangBattleClick);

        GangBattleMgr gangBattleMgr = Singleton<GameManager>.Instance.GangBattleMgr;
        gangBattleMgr.OverTimeUpdateEvent += OnGangBattleOverTime;
        gangBattleMgr.PeriodTypeChangedEvent += OnGangBattlePeriodTypeChanged;
        gangBattleMgr.OpenStateChangedEvent += OnGangBattleOpenStateChanged;
        gangBattleMgr.InitEvent += OnGangBattleInit;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
            _openClosePanel.OnCloseStartEvent -= OnPanelCloseStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangBattleMgr.OverTimeUpdateEvent -= OnGangBattleOverTime;
            gameMgr.GangBattleMgr.PeriodTypeChangedEvent -= OnGangBattlePeriodTypeChanged;
            gameMgr.GangBattleMgr.OpenStateChangedEvent -= OnGangBattleOpenStateChanged;
            gameMgr.GangBattleMgr.InitEvent -= OnGangBattleInit;
        }
    }
    #endregion
    #region notification
    private void OnPanelOpenStart(object param)
    {
        InitGangBattleInfo();
    }

    /// <summary>
    /// Dropping the pending handler on close means a reply arriving after closing opens nothing.
    /// </summary>
    private void OnPanelCloseStart()
    {
        if (_isRegistOpponentEvent)
        {
            Singleton<GameManager>.Instance.GangBattleMgr.OpponentApplyedInfosChangedEvent -= OnGangBattleOpponentApplyedInfosChanged;
            _isRegistOpponentEvent = false;
        }
    }

    /// <summary>
    /// Init events redraw all three parts, but only while open; opening redraws them anyway.
    /// </summary>
    private void OnGangBattleInit()
    {
        if (!_openClosePanel.IsOpened)
            return;

        InitGangBattleInfo();
    }

    private void InitGangBattleInfo()
    {
        UpdateGangBattleCD();
        UpdateGangBattlePeriod();
        UpdateGangBattleOpenState();
    }

    private void OnGangBattleOpenStateChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateGangBattleOpenState();
    }

    private void UpdateGangBattleOpenState()
    {
        // Exactly one of the open and not-open objects is active.
        bool isOpen = Singleton<GameManager>.Instance.GangBattleMgr.IsOpen;
        gangBattleOpen.SetActive(isOpen);
        gangBattleNotOpen.SetActive(!isOpen);
    }

    private void OnGangBattlePeriodTypeChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateGangBattlePeriod();
    }

    private void UpdateGangBattlePeriod()
    {
        string periodDesc = string.Empty;
        // Unknown periods fall back to the same text as Apply.
        switch (Singleton<GameManager>.Instance.GangBattleMgr.BattlePeriod)
        {
            case GangBattleMgr.Period.Apply:
                periodDesc = LanUtil.GetLanStr(4868);
                break;
            case GangBattleMgr.Period.Prepare:
                periodDesc = LanUtil.GetLanStr(4869);
                break;
            case GangBattleMgr.Period.Fight:
                periodDesc = LanUtil.GetLanStr(4870);
                break;
            case GangBattleMgr.Period.Finish:
                periodDesc = LanUtil.GetLanStr(4871);
                break;
            default:
                periodDesc = LanUtil.GetLanStr(4868);
                break;
        }

        gangBattlePeriod.text = periodDesc;
    }

    private void OnGangBattleOverTime()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateGangBattleCD();
    }

    private void UpdateGangBattleCD()
    {
        // The countdown text comes from OverLeftTime and is redrawn on every over-time update
        // while open.
        float cd = Singleton<GameManager>.Instance.GangBattleMgr.OverLeftTime;
        gangBattleCd.text = StringBuilderExtension.TimeToString2(cd);
    }
    #endregion
    #region action
    private void OnGangBattleClick()
    {
        GangBattleMgr gangBattleMgr = Singleton<GameManager>.Instance.GangBattleMgr;
        if (!gangBattleMgr.IsSystemUnlock)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4893), null);
            return;
        }

        GangBattleMgr.Period period = gangBattleMgr.BattlePeriod;
        // During Apply any unlocked player goes to the apply panel; the gang checks below only
        // matter in later periods.
        if (period == GangBattleMgr.Period.Apply)
        {
            Singleton<UIManager>.Instance.OpenPanel(PanelType.GangBattleApplyPanel, false, null, null);
        }
        else
        {
            // Checks run in order and stop at the first failure, each with its own tip; the
            // apply-failed tip includes the player's gang name.
            if (gangBattleMgr.SelfGangBaseInfo.isLuckyGang)
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4535), null);
                return;
            }

            if (!gangBattleMgr.IsApplyed)
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4539), null);
                return;
            }

            if (!gangBattleMgr.SelfGangBaseInfo.isGangApplySuccess)
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(4534),
                    gangBattleMgr.SelfGangBaseInfo.GangName), null);
                return;
            }

            // In Fight the battle is reached through the main scene's target system; every other
            // period after Apply leads to the info panel.
            if (period == GangBattleMgr.Period.Fight)
            {
                TargetSystem targetSys = new TargetSystem();
                targetSys.systemType = 42;
                SceneSingleton<MainSceneUIManager>.Instance.OpenTargetSystemEx(targetSys);
            }
            else
            {
                // Opponent info is fetched on demand, and the handler opens the info panel once
                // the reply arrives.
                if (!gangBattleMgr.HasOpponentApplyedInfo)
                {
                    _isRegistOpponentEvent = true;
                    gangBattleMgr.OpponentApplyedInfosChangedEvent += OnGangBattleOpponentApplyedInfosChanged;
                    gangBattleMgr.RequestOpponentApplyedInfos();
                }
                else
                {
                    OpenGangBattleInfoPanel();
                }
            }
        }
    }

    /// <summary>
    /// Runs on the reply: it unsubscribes itself, then opens the info panel only if the period is
    /// still Prepare or Finish, or shows a tip when no opponent info came back. In any other period
    /// the reply opens nothing.
    /// </summary>
    private void OnGangBattleOpponentApplyedInfosChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        _isRegistOpponentEvent = false;
        GangBattleMgr gangBattleMgr = Singleton<GameManager>.Instance.GangBattleMgr;
        gangBattleMgr.OpponentApplyedInfosChangedEvent -= OnGangBattleOpponentApplyedInfosChanged;
        GangBattleMgr.Period period = gangBattleMgr.BattlePeriod;
        if (period == GangBattleMgr.Period.Prepare || period == GangBattleMgr.Period.Finish)
        {
            if (gangBattleMgr.HasOpponentApplyedInfo)
            {
                OpenGangBattleInfoPanel();
            }
            else
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4542), null);
            }
        }
    }

    private void OpenGangBattleInfoPanel()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangBattleInfoPanel, false, null, null);
    }
    #endregion
}
