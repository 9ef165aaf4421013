using UnityEngine;

/// <summary>
/// 武道会界面：打开时向服务器要玩法信息，显示今天剩余的次数、积分、今天的胜负场数和上一个对手；
/// 挑战按钮让服务器找一个对手开战，被拒绝(没有次数、没有对手)时提示。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class WarriorsPanel : MonoBehaviour
{
    public UILabel labelLeftTimes;
    public UILabel labelOpponent;
    public UILabel labelScore;
    public UILabel labelBattleTimes;
    public UIButton btnChallenge;

    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        EventDelegate.Add(btnChallenge.onClick, OnChallenge);
        WarriorsMgr warriorsMgr = Singleton<GameManager>.Instance.WarriorsMgr;
        warriorsMgr.OnInfoChangedEvent += OnInfoChanged;
        warriorsMgr.OnChallengeRefusedEvent += OnChallengeRefused;
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.WarriorsMgr.OnInfoChangedEvent -= OnInfoChanged;
            gameMgr.WarriorsMgr.OnChallengeRefusedEvent -= OnChallengeRefused;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        OnInfoChanged();
        Singleton<GameManager>.Instance.WarriorsMgr.RequestInfo();
    }

    private void OnInfoChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        WarriorsMgr warriorsMgr = Singleton<GameManager>.Instance.WarriorsMgr;
        labelLeftTimes.text = string.Format(LanUtil.GetLanStr(45), warriorsMgr.LeftTimes);
        PlayerBaseInfo opponent = warriorsMgr.CurOpponentInfo;
        labelOpponent.text = opponent != null ? string.Format(LanUtil.GetLanStr(3821), opponent.PlayerName) : LanUtil.GetLanStr(4542);
        labelScore.text = string.Format(LanUtil.GetLanStr(104507), warriorsMgr.CurScore);
        WarriorsMgr.BattleTimes battleTimes = warriorsMgr.GetCurBattleTimes();
        labelBattleTimes.text = string.Format(LanUtil.GetLanStr(104522), battleTimes.win, battleTimes.lose);
    }

    private void OnChallenge()
    {
        Singleton<GameManager>.Instance.WarriorsMgr.Challenge();
    }

    private void OnChallengeRefused(int result)
    {
        if (_openClosePanel.IsOpened)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(result == 1 ? 2506 : 4542));
        }
    }
}
