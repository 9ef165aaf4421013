/*
 * Shows the player's name, arena grade and score along with the settlement countdown. It also
 * offers buttons to open the ranking panel or to request an opponent. The panel refreshes
 * everything when it starts opening. After that, manager events for arena info and settlement time
 * refresh only their own part, and only while the panel is open.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaSearchOpponentPanel : MonoBehaviour
{
    public UIButton btnRank;
    public UIButton btnOpponent;
    public UILabel labelSettlementTime;

    public UILabel labelPlayerName;
    public UILabel labelGranding;
    public UILabel labelScore;

    public float delayShowOpponent = 1f;

    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        if (btnRank == null || btnOpponent == null || labelSettlementTime == null || labelPlayerName == null || labelGranding == null || labelScore == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TopArenaSearchOpponentPanel component not bind");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        // Button clicks go straight to the rank and opponent-request handlers.
        EventDelegate.Add(btnRank.onClick, OnOpenRankPanel);
        EventDelegate.Add(btnOpponent.onClick, OnSearchOpponent);

        TopArenaMgr topArenaMgr = Singleton<GameManager>.Instance.TopArenaMgr;
        topArenaMgr.TopArenaInfoChangedEvent += OnTopArenaInfoChanged;
        topArenaMgr.SettlementTimeUpdateEvent += OnSettlementTimeUpdate;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            TopArenaMgr topArenaMgr = gameMgr.TopArenaMgr;
            topArenaMgr.TopArenaInfoChangedEvent -= OnTopArenaInfoChanged;
            topArenaMgr.SettlementTimeUpdateEvent -= OnSettlementTimeUpdate;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        Init();
        UpdateSettlementTime();
    }

    private void OnTopArenaInfoChanged()
    {
        // Updates that arrive while the panel is closed are dropped, because the open handler
        // re-reads all values.
        if (!_openClosePanel.IsOpened) return;
        Init();
    }

    private void Init()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        labelPlayerName.text = gameMgr.MainPlayer.PlayerInfo.PlayerName;

        TopArenaMgr topArenaMgr = gameMgr.TopArenaMgr;
        // The displayed grade name comes from the config looked up by the manager's current
        // Granding value, resolved through the localization table.
        TopArenaConfig curConfig = TopArenaMgr.GetTopArenaConfig(topArenaMgr.Granding);
        labelGranding.text = LanUtil.GetLanStr(curConfig.LevelName);
        labelScore.text = topArenaMgr.CurScore.ToString();
    }


    private void OnOpenRankPanel()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.TopArenaRankPanel);
    }

    private void OnSearchOpponent()
    {
        // Only the CharacterNotEnough result produces feedback here; no other result is handled in
        // this method.
        TopArenaMgr.RequestOpponentResult result = Singleton<GameManager>.Instance.TopArenaMgr.RequestOpponent();
        if (result == TopArenaMgr.RequestOpponentResult.CharacterNotEnough)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(104503));
        }
    }

    private void OnSettlementTimeUpdate()
    {
        if (!_openClosePanel.IsOpened) return;

        UpdateSettlementTime();
    }

    private void UpdateSettlementTime()
    {
        // The remaining settlement time is formatted with TimeToString2 and inserted into a
        // localized template. The same value is read on open and on each settlement-time event.
        float leftTime = Singleton<GameManager>.Instance.TopArenaMgr.SettlementLeftTime;
        labelSettlementTime.text = string.Format(LanUtil.GetLanStr(2534), leftTime.TimeToString2());
    }
}
