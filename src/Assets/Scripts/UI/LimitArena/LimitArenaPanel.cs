using UnityEngine;

/// <summary>
/// 限时擂台界面：打开时向服务器要玩法信息，显示今天剩余的次数、历史最高连胜(BattlePrepareInfo)和上一个对手；
/// 挑战按钮让服务器找一个对手开战，被拒绝(没有次数、没有对手)时提示。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class LimitArenaPanel : MonoBehaviour
{
    public UILabel labelLeftTimes;
    public UILabel labelOpponent;
    public BattlePrepareInfo prepareInfo;
    public UIButton btnChallenge;

    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        EventDelegate.Add(btnChallenge.onClick, OnChallenge);
        LimitArenaMgr limitArenaMgr = Singleton<GameManager>.Instance.LimitArenaMgr;
        limitArenaMgr.OnInfoChangedEvent += OnInfoChanged;
        limitArenaMgr.OnChallengeRefusedEvent += OnChallengeRefused;
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.LimitArenaMgr.OnInfoChangedEvent -= OnInfoChanged;
            gameMgr.LimitArenaMgr.OnChallengeRefusedEvent -= OnChallengeRefused;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        OnInfoChanged();
        Singleton<GameManager>.Instance.LimitArenaMgr.RequestInfo();
    }

    private void OnInfoChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        LimitArenaMgr limitArenaMgr = Singleton<GameManager>.Instance.LimitArenaMgr;
        labelLeftTimes.text = string.Format(LanUtil.GetLanStr(45), limitArenaMgr.LeftTimes);
        PlayerBaseInfo opponent = limitArenaMgr.CurOpponentInfo;
        labelOpponent.text = opponent != null ? string.Format(LanUtil.GetLanStr(3821), opponent.PlayerName) : LanUtil.GetLanStr(4542);
        prepareInfo.UpdateLimitArenaInfo();
    }

    private void OnChallenge()
    {
        Singleton<GameManager>.Instance.LimitArenaMgr.Challenge();
    }

    private void OnChallengeRefused(int result)
    {
        if (_openClosePanel.IsOpened)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(result == 1 ? 2506 : 4542));
        }
    }
}
