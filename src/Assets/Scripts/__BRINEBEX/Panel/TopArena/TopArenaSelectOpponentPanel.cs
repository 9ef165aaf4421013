/*
 * Drives the screen where the player picks one of an opponent's teams to fight in the arena. On
 * open it resets the chosen team, then fills the player's own card, the opponent card and team
 * slots, the win and loss counts, the settlement countdown and the maximum score swings. Manager
 * events refresh parts of this while the panel is open. Choosing a team selects it through the
 * manager, prepares the multiple-battle setup and hands over to the battle panel. Giving up goes
 * through a confirmation, the manager's give-up event and a result panel, then jumps to the rank
 * system once that panel closes.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaSelectOpponentPanel : MonoBehaviour
{
    public TopArenaInfoController self;
    public TopArenaInfoController opponent;

    public UILabel labelSelfFightScore;
    public UILabel labelOpponentFightScore;
    public UILabel labelSettlementTime;
    public UILabel labelMaxWinScore;
    public UILabel labelMaxLoseScore;

    public UIButton btnGiveUp;
    public OpenClosePanel giveUpPanel;
    /// <summary>
    /// Team slot controllers in display order. Their SelectEvent is hooked up in Awake and unhooked
    /// in OnDestroy.
    /// </summary>
    public List<TopArenaOpponent> oppents;

    /// <summary>
    /// Rarity of the team chosen during this open. It is reset to None at every open and set only
    /// after SelectOpponentTeam succeeds.
    /// </summary>
    private CharacterRarity _curOpponentTeam;
    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        if (self == null || oppents == null || labelSelfFightScore == null || labelOpponentFightScore == null || labelSettlementTime == null || btnGiveUp == null || giveUpPanel == null 
            || labelMaxWinScore == null || labelMaxLoseScore == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TopArenaSelectOpponentPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        giveUpPanel.OnCloseFinishedEvent += OnGiveUpPanelCloseFinished;

        EventDelegate.Add(btnGiveUp.onClick, GiveUp);

        TopArenaMgr topArenaMgr = Singleton<GameManager>.Instance.TopArenaMgr;
        topArenaMgr.TopArenaInfoChangedEvent += OnTopArenaInfoChanged;
        topArenaMgr.SettlementTimeUpdateEvent += OnSettlementTimeUpdate;
        topArenaMgr.OpponentInfoReceivedEvent += OnOpponentInfoReceived;
        topArenaMgr.GiveUpEvent += OnGiveUp;

        InitOppentList();
    }
    
    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        if (giveUpPanel != null)
        {
            giveUpPanel.OnCloseFinishedEvent -= OnGiveUpPanelCloseFinished;
        }

        UnInitOpponentList();

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.TopArenaMgr.TopArenaInfoChangedEvent -= OnTopArenaInfoChanged;
            gameMgr.TopArenaMgr.SettlementTimeUpdateEvent -= OnSettlementTimeUpdate;
            gameMgr.TopArenaMgr.OpponentInfoReceivedEvent -= OnOpponentInfoReceived;
            gameMgr.TopArenaMgr.GiveUpEvent -= OnGiveUp;
        }
    }

    private void OnOpponentInfoReceived(bool isRequestOpponent)
    {
        if (!_openClosePanel.IsOpened) return;

        UpdateOpponentInfo();

        // When the info did not come from an opponent request, the team chosen during this open is
        // passed to SelectOpponentTeam again. Before any choice, that value is None.
        if (!isRequestOpponent)
        {
            Singleton<GameManager>.Instance.TopArenaMgr.SelectOpponentTeam(_curOpponentTeam);
        }
    }

    private void InitOppentList()
    {
        for (int index = 0; index < oppents.Count; ++index)
        {
            oppents[index].SelectEvent += OnSelectOpponent;
        }
    }

    private void UnInitOpponentList()
    {
        for (int index = 0; index < oppents.Count; ++index)
        {
            oppents[index].SelectEvent -= OnSelectOpponent;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // Clear the previous choice before refreshing, so a re-selection after new opponent info
        // cannot reuse a team from an earlier open.
        _curOpponentTeam = CharacterRarity.None;

        InitTopArenaBaseInfo();
        UpdateOpponentInfo();
        UpdateSettlementTime();
        InitMaxChangeScore();
    }

    private void OnTopArenaInfoChanged()
    {
        if (!_openClosePanel.IsOpened) return;

        InitTopArenaBaseInfo();
    }

    private void InitTopArenaBaseInfo()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        TopArenaMgr topArenaMgr = gameMgr.TopArenaMgr;

        string playerName = gameMgr.MainPlayer.PlayerInfo.PlayerName;
        string serverName = Singleton<LoginManager>.Instance.CurServer.name;
        int displayCharacterId = gameMgr.Mission.FightingCharacter;
        // The player's own card shows the mission's fighting character. GetCharacterById must find
        // it, since Stage and GrowthLevel are read from the result.
        Character displayCharacter = gameMgr.MainPlayer.GetCharacterById(displayCharacterId);
        int playerLevel = gameMgr.MainPlayer.PlayerInfo.PlayerLevel;

        string gradeStr = TopArenaRecordDetailPanel.GetGrandingDescription(topArenaMgr.Granding, LanUtil.GetLanStr(104508));
        string score = string.Format(LanUtil.GetLanStr(104507), topArenaMgr.CurScore);
 
        self.UpdateTopArenaInfo(playerName, playerLevel, serverName, displayCharacterId, displayCharacter.Stage, displayCharacter.GrowthLevel, gradeStr, score);
    }

    private void UpdateOpponentInfo()
    {
        TopArenaMgr topArenaMgr = Singleton<GameManager>.Instance.TopArenaMgr;
        TopArenaFightersInfo fighterInfo = topArenaMgr.OpponentInfo;

        List<TopArenaOpponentCharacterInfo> oppoList = fighterInfo.GetOpponentCharacterInfos();
        // Only the SuperCaptain team feeds the opponent card, using its first character. Without
        // such a team the card keeps whatever it showed before.
        TopArenaOpponentCharacterInfo superTeam = TopArenaMgr.GetOpponentTeam(oppoList, CharacterRarity.SuperCaptain);
        if (superTeam != null)
        {
            ArenaFightCharacterInfo curOpponent = superTeam.GetOppoCharacters()[0];
            string gradeStr = TopArenaRecordDetailPanel.GetGrandingDescription(fighterInfo.Grade, LanUtil.GetLanStr(104508));
            string score = string.Format(LanUtil.GetLanStr(104507), fighterInfo.Score);
            opponent.UpdateTopArenaInfo(fighterInfo.PlayerName, fighterInfo.PlayerLevel, fighterInfo.ServerName, curOpponent.CharacterId, curOpponent.CharacterStageLevel, curOpponent.GrowthLevel, gradeStr, score);
        }

        // Win and loss counts for the current battles come from the manager. The win count goes
        // under the player's side and the loss count under the opponent's.
        TopArenaMgr.BattleTimes battleTimes = topArenaMgr.GetCurBattleTimes();
        labelSelfFightScore.text = battleTimes.win.ToString();
        labelOpponentFightScore.text = battleTimes.lose.ToString();

        OnRefreshOpponentTeamInfos();
    }

    private void InitMaxChangeScore()
    {
        TopArenaMgr.BattleScore battleScore = Singleton<GameManager>.Instance.TopArenaMgr.GetMaxChangeScore();
        labelMaxWinScore.text = string.Format(LanUtil.GetLanStr(104556), battleScore.winScore);
        // loseScore is negated before display, so a value of -15 is shown as 15.
        labelMaxLoseScore.text = string.Format(LanUtil.GetLanStr(104557), -(battleScore.loseScore));
    }

    private void OnRefreshOpponentTeamInfos()
    {
        List<TopArenaOpponentCharacterInfo> oppoList = Singleton<GameManager>.Instance.TopArenaMgr.OpponentInfo.GetOpponentCharacterInfos();
        for (int index = 0; index < oppents.Count; ++index)
        {
            TopArenaOpponent controller = oppents[index];
            // Slots beyond the number of teams are hidden: with 3 slots and 2 teams, the third
            // slot is hidden. Teams beyond the slot count are not shown.
            if (index < oppoList.Count)
            {
                controller.gameObject.SetActive(true);
                controller.SetOpponentData(oppoList[index]);
            }
            else
            {
                controller.gameObject.SetActive(false);
            }
        }
    }

    private void OnSelectOpponent(CharacterRarity rarity)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        TopArenaMgr topArenaMgr = gameMgr.TopArenaMgr;
        // A team the manager reports as already fought cannot be chosen again. A tip is shown and
        // nothing else changes.
        if (topArenaMgr.HasFightWithOpponentTeam(rarity))
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(104512));
            return;
        }

        bool result = topArenaMgr.SelectOpponentTeam(rarity);
        if (result)
        {
            _curOpponentTeam = rarity;

            // Battle preparation is reset from the manager's own character list, opponent fight
            // group and extra list, all read after the selection succeeded.
            gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.TopArena, topArenaMgr.SelfCharacterList, topArenaMgr.OpponetFightGroup, topArenaMgr.TopArenaExtraList);
            // The battle panel is opened before this panel closes, and it receives this panel's
            // OpenClosePanel as its last argument.
            Singleton<UIManager>.Instance.OpenPanel(PanelType.MulitipleBattlePanel, false, null, _openClosePanel);

            _openClosePanel.ClosePanel();
        }
    }

    private void OnSettlementTimeUpdate()
    {
        if (!_openClosePanel.IsOpened) return;

        UpdateSettlementTime();
    }

    private void UpdateSettlementTime()
    {
        float leftTime = Singleton<GameManager>.Instance.TopArenaMgr.SettlementLeftTime;
        labelSettlementTime.text = leftTime.TimeToString2();
    }


    private void GiveUp()
    {
        // The undecided battle count fills both placeholders of the confirmation text.
        int battleTimes = Singleton<GameManager>.Instance.TopArenaMgr.GetCurBattleTimes().undecided;
        string content = string.Format(LanUtil.GetLanStr(104555), battleTimes, battleTimes);
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(content, OnGiveUpCallBack, LanUtil.GetLanStr(2109), LanUtil.GetLanStr(2110), true);
    }

    private void OnGiveUpCallBack(bool yesOrNo)
    {
        if (!yesOrNo) return;
        // Only a confirmed dialog sends the give-up request. The screen updates when the manager
        // raises GiveUpEvent.
        Singleton<GameManager>.Instance.TopArenaMgr.RequestGiveUp();
    }

    private void OnGiveUp()
    {
        if (!_openClosePanel.IsOpened) return;

        // Refresh the counts and team slots before showing the give-up result panel.
        UpdateOpponentInfo();
        giveUpPanel.OpenPanel();
    }

    private void OnGiveUpPanelCloseFinished()
    {
        // The follow-up navigation runs only if this panel is still open when the result panel
        // finishes closing. It then opens the rank system through the main scene UI manager, when
        // one exists.
        if (!_openClosePanel.IsOpened) return;

        MainSceneUIManager mainSceneMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneMgr != null)
        {
            TargetSystem targetSystem = new TargetSystem();
            targetSystem.systemType = (int)SystemType.SYSTEM_RANK;

            mainSceneMgr.OpenTargetSystemEx(targetSystem);
        }
    }
}
