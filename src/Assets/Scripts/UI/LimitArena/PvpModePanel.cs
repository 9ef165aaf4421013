/*
 * Each subclass picks its PvpModeMgr and adds its own info. On open, the panel shows cached
 * values, then asks the manager for fresh ones. Every info change event redraws the panel while it
 * is open, and a refused challenge shows a tip.
 */
using UnityEngine;

/// <summary>
/// 限时擂台、武道会、蝴蝶界面共用：打开时向服务器要玩法信息，显示今天剩余的次数和上一个对手，以及玩法自己的信息；
/// 挑战按钮让服务器找一个对手开战，被拒绝(没有次数、没有对手)时提示。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public abstract class PvpModePanel : MonoBehaviour
{
    public UILabel labelLeftTimes;
    public UILabel labelOpponent;
    public UIButton btnChallenge;

    private OpenClosePanel _openClosePanel;

    // 界面的玩法
    protected abstract PvpModeMgr ModeMgr { get; }

    // 玩法自己的信息
    protected abstract void UpdateModeInfo();

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        EventDelegate.Add(btnChallenge.onClick, OnChallenge);
        // ModeMgr is read in Awake, so the subclass getter must already work at that point.
        ModeMgr.OnInfoChangedEvent += OnInfoChanged;
        ModeMgr.OnChallengeRefusedEvent += OnChallengeRefused;
    }

    void OnDestroy()
    {
        // Skips unsubscribing when GameManager is already gone, as during shutdown.
        if (Singleton<GameManager>.Instance != null)
        {
            ModeMgr.OnInfoChangedEvent -= OnInfoChanged;
            ModeMgr.OnChallengeRefusedEvent -= OnChallengeRefused;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // Cached values show at once; the reply to RequestInfo arrives later through
        // OnInfoChangedEvent.
        OnInfoChanged();
        ModeMgr.RequestInfo();
    }

    private void OnInfoChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        labelLeftTimes.text = string.Format(LanUtil.GetLanStr(45), ModeMgr.LeftTimes);
        PlayerBaseInfo opponent = ModeMgr.CurOpponentInfo;
        // With no current opponent, a fixed string replaces the name.
        labelOpponent.text = opponent != null ? string.Format(LanUtil.GetLanStr(3821), opponent.PlayerName) : LanUtil.GetLanStr(4542);
        UpdateModeInfo();
    }

    private void OnChallenge()
    {
        ModeMgr.Challenge();
    }

    private void OnChallengeRefused(int result)
    {
        if (_openClosePanel.IsOpened)
        {
            // Result 1 picks one tip text and any other result picks another; nothing is shown
            // while the panel is closed.
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(result == 1 ? 2506 : 4542));
        }
    }
}
