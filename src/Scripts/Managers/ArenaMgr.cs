/*
 * Holds the player's arena state and runs each challenge as a round trip with the server.
 * RequestArenaInfo sends the defence team, and OnResArenaInfo replaces rank, attempts, opponents
 * and defence records. Challenge sends an opponent id; OnResArenaChallenge either raises a refusal
 * or snapshots state and starts the battle. The battle-finished event is filtered to arena battles
 * and reported to the server. OnResArenaFinish then stores the new rank, rewards and best rank
 * before raising its events. Init and Unit must attach and detach the same four handlers.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 竞技场：排名、历史最高排名、今日剩余挑战次数、可挑战的对手(服务器上的其他玩家)和防守记录(RequestArenaInfo 时把己方的防守队伍：
/// 出战武将和它的战力交给服务器)。Challenge 挑战一个对手：服务器同意后以对手的出战武将为敌方队伍开始竞技场战斗(BattleSystemType.Arena)；
/// 战斗结束时把胜负发给服务器，服务器给出新排名(胜利且对手排名更高时交换排名)和奖励，随后发出 OnBestRankChangedEvent(历史最高排名提升时)
/// 和 OnArenaFinishedEvent，由 ArenaWinController 显示结算。
/// </summary>
public class ArenaMgr : LevelUnlockSystem
{
    public const int ARENA_LEVEL = 9001; // 竞技场战斗的关卡(LevelResourceConfig)

    public event Callback OnArenaInfoChangedEvent;
    public event Callback<int> OnChallengeRefusedEvent; // 挑战被拒绝：1 没有挑战次数，2 不是可挑战的对手
    /// <summary>
    /// True when the server reports IsWin == 1.
    /// </summary>
    public event Callback<bool> OnArenaFinishedEvent;
    public event Callback<int> OnBestRankChangedEvent; // 历史最高排名提升的名次

    private int _rank;
    /// <summary>
    /// A better rank is a smaller number; OnResArenaFinish lowers this value when the best rank
    /// improves.
    /// </summary>
    private int _bestRank;
    private int _leftTimes;
    /// <summary>
    /// Copy of _rank taken when a challenge is accepted. It survives OnResArenaFinish overwriting
    /// _rank, so old and new rank can be compared.
    /// </summary>
    private int _battleStartRank;
    /// <summary>
    /// Replaced wholesale by each OnResArenaInfo; callers of Opponents get the live list.
    /// </summary>
    private List<ArenaOpponentInfo> _opponents = new List<ArenaOpponentInfo>();
    private List<ArenaDefendInfo> _defendInfos = new List<ArenaDefendInfo>();
    private ArenaOpponentInfo _curOpponentInfo;
    private OpponentChangedState _opponentChangedState = OpponentChangedState.None;
    private List<ItemInfo> _arenaReward = new List<ItemInfo>();
    private List<ItemInfo> _fixedReward = new List<ItemInfo>();

    public static ArenaSetting ArenaSetting
    {
        // Fetches config id 1 on every access rather than caching it.
        get { return Singleton<ConfigManager>.Instance.ArenaSetting.GetConfigById(1); }
    }

    public int Rank
    {
        get { return _rank; }
    }

    public int BestRank
    {
        get { return _bestRank; }
    }

    public int LeftTimes
    {
        get { return _leftTimes; }
    }

    public List<ArenaOpponentInfo> Opponents
    {
        get { return _opponents; }
    }

    public List<ArenaDefendInfo> DefendInfos
    {
        get { return _defendInfos; }
    }

    /// <summary>战斗开始时的排名</summary>
    public int BattleStartRank
    {
        get { return _battleStartRank; }
    }

    /// <summary>正在挑战的对手</summary>
    public ArenaOpponentInfo CurOpponentInfo
    {
        get { return _curOpponentInfo; }
    }

    /// <summary>挑战的对手与对手列表中的不同：不在列表中(Player)或出战武将变了(Character)</summary>
    public OpponentChangedState OpponentChangedState
    {
        get { return _opponentChangedState; }
    }

    /// <summary>排名奖励</summary>
    public List<ItemInfo> ArenaReward
    {
        get { return _arenaReward; }
    }

    /// <summary>每场的固定奖励</summary>
    public List<ItemInfo> FixedReward
    {
        get { return _fixedReward; }
    }

    /// <summary>队伍的战力：各出战角色战力之和</summary>
    public static int GetFightAbility(List<ArenaFightCharacterInfo> characterInfos)
    {
        // Plain sum of Fighting; an empty team gives 0.
        int ability = 0;
        for (int i = 0; i < characterInfos.Count; i++)
        {
            ability += characterInfos[i].Fighting;
        }
        return ability;
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.Arena; }
    }

    protected override int OpenLevel
    {
        get { return ArenaSetting.Level; }
    }

    /// <summary>出战角色的信息(阶级、成长等级、战力)</summary>
    public static ArenaFightCharacterInfo ToFightCharacterInfo(Character character)
    {
        ArenaFightCharacterInfo info = new ArenaFightCharacterInfo();
        info.CharacterId = character.CharId;
        info.CharacterStageLevel = character.Stage;
        info.GrowthLevel = character.GrowthLevel;
        // Fractional ability is rounded up, e.g. 1234.2 becomes 1235.
        info.Fighting = Mathf.CeilToInt(character.FightAbility);
        return info;
    }

    /// <summary>其他玩家(名字、等级)的出战角色组成的敌方队伍</summary>
    public static FighterGroup CreateEnemyGroup(string playerName, int playerLevel, List<ArenaFightCharacterInfo> characters)
    {
        FighterGroup enemyGroup = new FighterGroup(FighterGroupType.Enemy);
        // One FighterMin per character, in the same order as the list.
        for (int i = 0; i < characters.Count; i++)
        {
            FighterMin fighter = new FighterMin();
            fighter.Set(characters[i].CharacterId, characters[i].CharacterStageLevel, characters[i].GrowthLevel, characters[i].Fighting);
            enemyGroup.FighterList.Add(fighter);
        }
        enemyGroup.SetFigherInfo(playerLevel, playerName, 0);
        return enemyGroup;
    }

    public override void Init()
    {
        base.Init();
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResArenaInfoMessage += OnResArenaInfo;
        protocol.OnResArenaChallengeMessage += OnResArenaChallenge;
        protocol.OnResArenaFinishMessage += OnResArenaFinish;
        Singleton<GameManager>.Instance.Battle.OnBattleFinishedEvent += OnBattleFinished;
    }

    public override void Unit()
    {
        base.Unit();
        // Guards against singletons that are already null, so teardown does not throw.
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = network.Protocol;
            protocol.OnResArenaInfoMessage -= OnResArenaInfo;
            protocol.OnResArenaChallengeMessage -= OnResArenaChallenge;
            protocol.OnResArenaFinishMessage -= OnResArenaFinish;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleFinishedEvent -= OnBattleFinished;
        }
    }

    public override void OnLogout()
    {
        _rank = 0;
        _bestRank = 0;
        _leftTimes = 0;
        _opponents.Clear();
        _defendInfos.Clear();
        _curOpponentInfo = null;
    }

    /// <summary>向服务器要竞技场信息，并交上己方的防守队伍(当前出战武将)</summary>
    public void RequestArenaInfo()
    {
        // Only the current fighting character is sent as the defence team. If that character is
        // not found, the request goes out with an empty defend list.
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        Character character = mainPlayer.FindCharacterById(Singleton<GameManager>.Instance.Mission.FightingCharacter);
        ReqArenaInfoMessage req = new ReqArenaInfoMessage();
        if (character != null)
        {
            req.GetDefendCharacterInfos().Add(ToFightCharacterInfo(character));
        }
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }

    /// <summary>挑战对手 playerId；服务器同意后开始战斗</summary>
    public void Challenge(long playerId)
    {
        // There is no local check of LeftTimes; the server refuses through OnResArenaChallenge and
        // OnChallengeRefusedEvent.
        ReqArenaChallengeMessage req = new ReqArenaChallengeMessage();
        req.OpponentId = playerId;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }

    private void OnResArenaInfo(Message message)
    {
        ResArenaInfoMessage res = (ResArenaInfoMessage)message;
        _rank = res.Rank;
        _bestRank = res.BestRank;
        _leftTimes = res.LeftTimes;
        // These lists are the message's own lists, not merged with the previous ones.
        _opponents = res.GetOpponents();
        _defendInfos = res.GetDefendInfos();
        // Raised only after every field is set, so handlers see a consistent state.
        if (OnArenaInfoChangedEvent != null)
        {
            OnArenaInfoChangedEvent();
        }
    }

    private void OnResArenaChallenge(Message message)
    {
        ResArenaChallengeMessage res = (ResArenaChallengeMessage)message;
        // A non-zero Result leaves every field untouched; only the code is forwarded.
        if (res.Result != 0)
        {
            if (OnChallengeRefusedEvent != null)
            {
                OnChallengeRefusedEvent(res.Result);
            }
            return;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        _curOpponentInfo = res.Opponent;
        // Must run against _opponents as last listed, before any refresh replaces it.
        _opponentChangedState = GetOpponentChangedState(_curOpponentInfo);
        _battleStartRank = _rank;
        // Decremented locally at once; the next OnResArenaInfo overwrites it with the server's
        // count.
        _leftTimes--;

        // 敌方队伍：对手的出战武将
        FighterGroup enemyGroup = CreateEnemyGroup(_curOpponentInfo.PlayerName, _curOpponentInfo.PlayerLevel, _curOpponentInfo.GetOppoCharacterInfos());
        int fightCharacter = gameMgr.Mission.FightingCharacter;
        // The player side is only the fighting character, and the enemy group built above is
        // handed to battle preparation before StartBattle.
        gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.Arena, new List<int> { fightCharacter }, enemyGroup, null);
        gameMgr.Battle.StartBattle(BattleSystemType.Arena, ARENA_LEVEL, fightCharacter, 0f, null, 1);
    }

    /// <summary>
    /// Finds the opponent by PlayerId among the listed opponents. A missing one gives Player. A
    /// different team size, or any position whose CharacterId or CharacterStageLevel differs, gives
    /// Character. GrowthLevel and Fighting are ignored, so a team differing only in power gives
    /// None.
    /// </summary>
    private OpponentChangedState GetOpponentChangedState(ArenaOpponentInfo opponent)
    {
        ArenaOpponentInfo listed = _opponents.Find(o => o.PlayerId == opponent.PlayerId);
        if (listed == null)
        {
            return OpponentChangedState.Player;
        }
        List<ArenaFightCharacterInfo> listedCharacters = listed.GetOppoCharacterInfos();
        List<ArenaFightCharacterInfo> characters = opponent.GetOppoCharacterInfos();
        if (listedCharacters.Count != characters.Count)
        {
            return OpponentChangedState.Character;
        }
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].CharacterId != listedCharacters[i].CharacterId || characters[i].CharacterStageLevel != listedCharacters[i].CharacterStageLevel)
            {
                return OpponentChangedState.Character;
            }
        }
        return OpponentChangedState.None;
    }

    private void OnBattleFinished(bool isSuccess)
    {
        // Battle-finished fires for every battle type, so only arena battles are reported.
        if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType != BattleSystemType.Arena)
        {
            return;
        }
        ReqArenaFinishMessage req = new ReqArenaFinishMessage();
        req.IsWin = isSuccess ? 1 : 0;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }

    private void OnResArenaFinish(Message message)
    {
        ResArenaFinishMessage res = (ResArenaFinishMessage)message;
        _rank = res.NewRank;
        _fixedReward = res.GetFixedReward();
        _arenaReward = res.GetRankReward();
        // For example, a best rank of 50 with BestRankIncrease 8 becomes 42. An increase of 0
        // leaves it and raises no event.
        if (res.BestRankIncrease > 0)
        {
            _bestRank -= res.BestRankIncrease;
            if (OnBestRankChangedEvent != null)
            {
                OnBestRankChangedEvent(res.BestRankIncrease);
            }
        }
        // Raised after rank, rewards and best rank are stored, so ArenaWinController reads the new
        // values.
        if (OnArenaFinishedEvent != null)
        {
            OnArenaFinishedEvent(res.IsWin == 1);
        }
    }
}
