using UnityEngine;

/// <summary>
/// 蝴蝶界面：打开时向服务器要玩法信息，显示今天剩余的抢夺次数和上一个对手，有对手时显示双方的蝴蝶数(BattlePrepareInfo)；
/// 挑战按钮让服务器找一个对手开战，被拒绝(没有次数、没有对手)时提示。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class ButterflyPanel : MonoBehaviour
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
        ButterflyMgr butterflyMgr = Singleton<GameManager>.Instance.ButterflyMgr;
        butterflyMgr.OnInfoChangedEvent += OnInfoChanged;
        butterflyMgr.OnChallengeRefusedEvent += OnChallengeRefused;
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.ButterflyMgr.OnInfoChangedEvent -= OnInfoChanged;
            gameMgr.ButterflyMgr.OnChallengeRefusedEvent -= OnChallengeRefused;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        OnInfoChanged();
        Singleton<GameManager>.Instance.ButterflyMgr.RequestInfo();
    }

    private void OnInfoChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        ButterflyMgr butterflyMgr = Singleton<GameManager>.Instance.ButterflyMgr;
        labelLeftTimes.text = string.Format(LanUtil.GetLanStr(45), butterflyMgr.LeftTimes);
        PlayerBaseInfo opponent = butterflyMgr.CurOpponentInfo;
        labelOpponent.text = opponent != null ? string.Format(LanUtil.GetLanStr(3821), opponent.PlayerName) : LanUtil.GetLanStr(4542);
        if (opponent != null)
        {
            prepareInfo.UpdateButterflyInfo();
        }
    }

    private void OnChallenge()
    {
        Singleton<GameManager>.Instance.ButterflyMgr.Challenge();
    }

    private void OnChallengeRefused(int result)
    {
        if (_openClosePanel.IsOpened)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(result == 1 ? 2506 : 4542));
        }
    }
}
