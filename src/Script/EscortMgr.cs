/*
 * Holds the client's escort state and turns escort requests and server replies into UI events.
 * Each ResEscortInfo reply replaces the counters, the main detail info and the list of carts on
 * the road. Every cart is stamped with the local receive time so GetEscortPercent can extrapolate
 * its progress between replies, and a timer started in OnStart raises TickEvent to move the carts.
 * The selected team is edited locally, up to MAX_ESCORT_CHARACTER, and is sent when starting a
 * transport or used as the own side in a robbery battle. A robbery runs from the rob request,
 * through the battle started in OnResEscortRob, to the finish report in OnBattleFinished and the
 * reward list from OnResEscortRobFinish.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 护送系统：玩家的护送数据(剩余护送体力、打劫次数、镖车星级与奖励、今天用过的角色)和路上其他玩家的镖车，登出时清空。
/// 服务器未发来护送数据前为空。选好护送的角色(最多 3 个)、刷新星级后开始运送，镖车随时间走完路程(进度 GetEscortPercent)；
/// 打劫别人的镖车以镖车护送的角色为敌方队伍开始护送战斗(BattleSystemType.Escort)，战斗结束时服务器结算抢到的奖励。
/// </summary>
public class EscortMgr : LevelUnlockSystem
{
    /// <summary>
    /// Level id passed to StartBattle when a robbery battle begins.
    /// </summary>
    public const int ESCORT_LEVEL = 9002; // 打劫的战斗关卡(LevelResourceConfig)
    public const int MAX_ESCORT_CHARACTER = 3;
    public const int ROAD_LINE_COUNT = 3;
    /// <summary>
    /// Indexed with Result - 1 in OnResEscortRob, so Result 1 shows the first entry and Result 3
    /// the third.
    /// </summary>
    private static readonly int[] ROB_REFUSED_TIPS = { 101521, 101528, 101529 }; // 打劫被拒绝的提示：1 没有打劫次数，2 镖车不在或已被打劫，3 不能打劫自己

    public enum CargoUpdateMode
    {
        Add,
        Remove,
    }

    public enum RobCargo
    {
        Success,
        NoTeam,
        VitNotEnough,
    }

    public enum EscortGo
    {
        Success,
        NotEnoughChar,
        EscoerNotEnough,
    }

    public enum LevelUpStarResult
    {
        Success,
        SoulNotEnough,
        MaxStar,
    }

    /// <summary>路上的一辆镖车，收到时记下本地时间以推算进度</summary>
    public class EscortPlayer
    {
        public EscortCargoInfo Info;
        /// <summary>
        /// The value of Time.realtimeSinceStartup when the cart arrived, used as the base for its
        /// elapsed time.
        /// </summary>
        public float receiveTime;
    }

    public event Callback InitEvent;
    public event Callback RefeshStartNumEvent;
    public event Callback EscortFightCharChangedEvent;
    public event Callback RefeshPlayersEvent;
    public event Callback<long, CargoUpdateMode, bool> RefeshPlayerEvent;
    public event Callback<bool> EscortBattleFinishedEvent;
    public event Callback TickEvent; // 每秒：路上的镖车往前走

    private int _escortVitRestNum;
    private int _robRestNum;
    private EscortMainDetailInfo _escortMainDetailInfo = new EscortMainDetailInfo();
    private List<EscortPlayer> _cargoDetailInfo = new List<EscortPlayer>();
    private List<int> _selectCharacters = new List<int>();
    private bool _isBattleSuccess;
    private List<RewardItem> _robReward = new List<RewardItem>();
    private List<int> _soulResonanceIds = new List<int>();
    private TimerEvent _timer;

    /// <summary>剩余护送体力</summary>
    public int EscortVitRestNum { get { return _escortVitRestNum; } }

    /// <summary>剩余打劫次数</summary>
    public int RobRestNum { get { return _robRestNum; } }

    public EscortMainDetailInfo EscortMainDetailInfo { get { return _escortMainDetailInfo; } }

    public List<EscortPlayer> CargoDetailInfo { get { return _cargoDetailInfo; } }

    /// <summary>护送的角色：护送界面的选择从选中的护送角色开始</summary>
    public List<int> EscortCharList { get { return new List<int>(_selectCharacters); } }

    /// <summary>可以护送的角色：已解锁的武将</summary>
    private List<int> UnlockedCharacters
    {
        get
        {
            // A new list is built on each read, so callers such as RandomSelectCharacters may
            // modify it freely.
            List<int> list = new List<int>();
            List<Character> characters = Singleton<GameManager>.Instance.MainPlayer.CharacterList;
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].IsUnlocked)
                {
                    list.Add(characters[i].CharId);
                }
            }
            return list;
        }
    }

    /// <summary>选中的护送角色</summary>
    public List<int> SelectCharacters { get { return _selectCharacters; } }

    /// <summary>选中的护送角色的战力之和</summary>
    public float EscortFightAbility
    {
        get
        {
            float ability = 0f;
            MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
            for (int i = 0; i < _selectCharacters.Count; i++)
            {
                // Sums the current FightAbility of each selected character, so the total follows
                // recomputed attributes.
                ability += mainPlayer.FindCharacterById(_selectCharacters[i]).FightAbility;
            }
            return ability;
        }
    }

    public bool IsBattleSuccess { get { return _isBattleSuccess; } }

    public List<RewardItem> RobReward { get { return _robReward; } }

    /// <summary>护送带的灵魂共鸣</summary>
    public List<int> SoulResonanceIds
    {
        get { return _soulResonanceIds; }
        set { _soulResonanceIds = value; }
    }

    /// <summary>这次刷新星级免费(服务器给的单次消耗为 0)</summary>
    public bool CanFreeRefreshStar
    {
        get { return _escortMainDetailInfo.OnceCost == 0; }
    }

    /// <summary>镖车的样子：按星级(特殊角色表 Escor 的 id)</summary>
    public int GetActorResourceId(EscortCargoInfo info)
    {
        // The star number is used directly as the resource id.
        return info.StarNum;
    }

    public static EscortBoundedSetting GetThroughBoundedSetting()
    {
        return Singleton<ConfigManager>.Instance.ThroughBoundedSetting.GetConfigById(1);
    }

    /// <summary>镖车走的路线</summary>
    public static int GetRoadLine(int index)
    {
        return index % ROAD_LINE_COUNT;
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.Escort; }
    }

    protected override int OpenLevel
    {
        // The open level comes from the bounded setting with id 1.
        get { return GetThroughBoundedSetting().OpenLevel; }
    }

    public override void Init()
    {
        base.Init();
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResEscortInfoMessage += OnResEscortInfo;
        protocol.OnResEscortRobMessage += OnResEscortRob;
        protocol.OnResEscortRobFinishMessage += OnResEscortRobFinish;
        Singleton<GameManager>.Instance.Battle.OnBattleFinishedEvent += OnBattleFinished;
    }

    public override void Unit()
    {
        base.Unit();
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = network.Protocol;
            protocol.OnResEscortInfoMessage -= OnResEscortInfo;
            protocol.OnResEscortRobMessage -= OnResEscortRob;
            protocol.OnResEscortRobFinishMessage -= OnResEscortRobFinish;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleFinishedEvent -= OnBattleFinished;
        }
    }

    public override void OnStart(bool isInit)
    {
        base.OnStart(isInit);
        // The null check keeps repeated OnStart calls from adding a second timer. OnLogout cancels
        // and clears the timer, so the next start creates a new one.
        if (_timer == null)
        {
            _timer = Singleton<TimerEventMgr>.Instance.Add(1, Tick, 0, 1, TimeType.Unscaled);
        }
    }

    public override void OnLogout()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
        // The soul resonance list is replaced rather than cleared, so a list handed out through
        // SoulResonanceIds before logout keeps its contents.
        _soulResonanceIds = new List<int>();
        _escortVitRestNum = 0;
        _robRestNum = 0;
        _escortMainDetailInfo = new EscortMainDetailInfo();
        _cargoDetailInfo.Clear();
        _selectCharacters.Clear();
    }

    /// <summary>向服务器要护送信息和路上的镖车</summary>
    public void ReqEscortInfo()
    {
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqEscortInfoMessage());
    }

    public void AddCharacter(int charId)
    {
        // Duplicates and additions beyond MAX_ESCORT_CHARACTER are ignored without raising
        // EscortFightCharChangedEvent.
        if (_selectCharacters.Contains(charId) || _selectCharacters.Count >= MAX_ESCORT_CHARACTER)
        {
            return;
        }
        _selectCharacters.Add(charId);
        FightCharChanged();
    }

    public void RemoveCharacter(int charId)
    {
        // The event is raised only when the character was actually in the selection.
        if (_selectCharacters.Remove(charId))
        {
            FightCharChanged();
        }
    }

    /// <summary>从今天没有护送过的角色中随机选出护送的角色，没有可选的角色时返回 false</summary>
    public bool RandomSelectCharacters()
    {
        List<int> candidates = UnlockedCharacters;
        List<int> used = _escortMainDetailInfo.GetUsedCharactes();
        // Removes characters already used today, as listed by the server's main detail info.
        candidates.RemoveAll(used.Contains);
        if (candidates.Count == 0)
        {
            // When no candidate is left, the current selection is kept unchanged.
            return false;
        }
        _selectCharacters.Clear();
        while (candidates.Count > 0 && _selectCharacters.Count < MAX_ESCORT_CHARACTER)
        {
            // Random.Range with int bounds excludes the upper bound, and removing the picked entry
            // prevents repeats. Five candidates give three distinct picks; two candidates give
            // both.
            int index = Random.Range(0, candidates.Count);
            _selectCharacters.Add(candidates[index]);
            candidates.RemoveAt(index);
        }
        FightCharChanged();
        return true;
    }

    /// <summary>刷新镖车星级(upAll：直接升到最高星级)，魂钻不够或已是最高星级时不请求</summary>
    public LevelUpStarResult ReqRefreshStar(bool upAll)
    {
        // The max-star check comes first, so a cart already at max star reports MaxStar even when
        // soul is short.
        if (_escortMainDetailInfo.StarNum >= GetThroughBoundedSetting().MaxStar)
        {
            return LevelUpStarResult.MaxStar;
        }
        // upAll uses AllStartCost, otherwise OnceCost. Success only means the request was sent.
        int cost = upAll ? _escortMainDetailInfo.AllStartCost : _escortMainDetailInfo.OnceCost;
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < cost)
        {
            return LevelUpStarResult.SoulNotEnough;
        }
        ReqEscortRefreshStarMessage req = new ReqEscortRefreshStarMessage();
        req.UpAll = upAll ? 1 : 0;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
        return LevelUpStarResult.Success;
    }

    /// <summary>以选中的角色开始运送奖励类型 rewardSystem 的镖车</summary>
    public EscortGo ReqStartTransport(SystemType rewardSystem)
    {
        if (_selectCharacters.Count == 0)
        {
            return EscortGo.NotEnoughChar;
        }
        // This is checked after the team, so an empty selection reports NotEnoughChar even when no
        // escort stamina is left.
        if (_escortVitRestNum <= 0)
        {
            return EscortGo.EscoerNotEnough;
        }
        ReqEscortStartMessage req = new ReqEscortStartMessage();
        req.RewardSystem = (int)rewardSystem;
        // Each selected character is converted to a fight info in selection order.
        req.SetCharacters(GetSelectCharacterInfos());
        Singleton<UnityNetWork>.Instance.SendMessage(req);
        return EscortGo.Success;
    }

    /// <summary>奖励类型 system 的基础奖励，没有时为 null</summary>
    public EscortRewardBase GetBaseReward(int system)
    {
        List<EscortRewardBase> list = _escortMainDetailInfo.GetRewardBase();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].System == system)
            {
                return list[i];
            }
        }
        return null;
    }

    public int GetPlayerIndex(long playerId)
    {
        // Returns -1 when no cart on the road belongs to playerId.
        return _cargoDetailInfo.FindIndex(p => p.Info.PlayerID == playerId);
    }

    /// <summary>镖车走过的路程比例(0 到 1)，按服务器给的已运送时间和收到后经过的时间推算</summary>
    public float GetEscortPercent(long playerId)
    {
        int index = GetPlayerIndex(playerId);
        if (index == -1)
        {
            return 0f;
        }
        EscortPlayer player = _cargoDetailInfo[index];
        // Example: PassTime 30 from the server, received 10 seconds ago, with TotalTime 120 gives
        // 40 / 120, about 0.33. Clamp01 holds the result at 1 once the elapsed time passes the
        // total.
        float passTime = player.Info.PassTime + Time.realtimeSinceStartup - player.receiveTime;
        return Mathf.Clamp01(passTime / player.Info.TotalTime);
    }

    /// <summary>打劫(isRob)玩家 playerId 的镖车：没有选中护送的角色或打劫次数时不请求</summary>
    public RobCargo ReqCragoDetail(long playerId, bool isRob)
    {
        // The team is checked before the rob count. Success only means the rob request was sent;
        // the battle starts only in OnResEscortRob.
        if (_selectCharacters.Count == 0)
        {
            return RobCargo.NoTeam;
        }
        if (_robRestNum <= 0)
        {
            return RobCargo.VitNotEnough;
        }
        ReqEscortRobMessage req = new ReqEscortRobMessage();
        req.PlayerId = playerId;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
        return RobCargo.Success;
    }

    private List<ArenaFightCharacterInfo> GetSelectCharacterInfos()
    {
        List<ArenaFightCharacterInfo> infos = new List<ArenaFightCharacterInfo>();
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        for (int i = 0; i < _selectCharacters.Count; i++)
        {
            infos.Add(ArenaMgr.ToFightCharacterInfo(mainPlayer.FindCharacterById(_selectCharacters[i])));
        }
        return infos;
    }

    private void Tick()
    {
        if (TickEvent != null)
        {
            TickEvent();
        }
    }

    private void FightCharChanged()
    {
        if (EscortFightCharChangedEvent != null)
        {
            EscortFightCharChangedEvent();
        }
    }

    private void OnResEscortInfo(Message message)
    {
        ResEscortInfoMessage res = (ResEscortInfoMessage)message;
        // The star number is compared before the detail info is overwritten, which lets
        // RefeshStartNumEvent fire only when it really changed.
        bool isStarChanged = res.MainDetailInfo.StarNum != _escortMainDetailInfo.StarNum;
        _escortVitRestNum = res.VitRest;
        _robRestNum = res.RobRest;
        _escortMainDetailInfo = res.MainDetailInfo;
        // Characters the server now lists as used today are dropped from the current selection.
        _selectCharacters.RemoveAll(_escortMainDetailInfo.GetUsedCharactes().Contains);
        _cargoDetailInfo.Clear();
        List<EscortCargoInfo> cargos = res.GetCargos();
        for (int i = 0; i < cargos.Count; i++)
        {
            EscortPlayer player = new EscortPlayer();
            player.Info = cargos[i];
            // All carts of one reply share the same receive time, and the whole list is rebuilt,
            // so carts no longer on the road disappear.
            player.receiveTime = Time.realtimeSinceStartup;
            _cargoDetailInfo.Add(player);
        }
        if (InitEvent != null)
        {
            InitEvent();
        }
        if (isStarChanged && RefeshStartNumEvent != null)
        {
            RefeshStartNumEvent();
        }
        if (RefeshPlayersEvent != null)
        {
            RefeshPlayersEvent();
        }
    }

    private void OnResEscortRob(Message message)
    {
        ResEscortRobMessage res = (ResEscortRobMessage)message;
        // Any nonzero result shows a refusal tip and starts no battle.
        if (res.Result != 0)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(ROB_REFUSED_TIPS[res.Result - 1]));
            return;
        }

        // 敌方队伍：镖车护送的角色
        GameManager gameMgr = Singleton<GameManager>.Instance;
        EscortCargoInfo cargo = res.Cargo;
        // The enemy team is built from the cart owner's name and level and the characters
        // escorting the cart.
        FighterGroup enemyGroup = ArenaMgr.CreateEnemyGroup(cargo.PlayerName, cargo.PlayerLevel, cargo.GetCharacters());
        // A copy of the selection is handed over, so later edits to the selection do not change
        // the prepared battle. The first selected character leads the battle.
        gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.Escort, new List<int>(_selectCharacters), enemyGroup, null);
        gameMgr.Battle.StartBattle(BattleSystemType.Escort, ESCORT_LEVEL, _selectCharacters[0], 0f, null, 1);
    }

    private void OnBattleFinished(bool isSuccess)
    {
        // This handler runs at the end of every battle, so battles of other system types are
        // ignored.
        if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType != BattleSystemType.Escort)
        {
            return;
        }
        ReqEscortRobFinishMessage req = new ReqEscortRobFinishMessage();
        // Reports 1 for a win and 0 for a loss; the server's settlement arrives in
        // OnResEscortRobFinish.
        req.IsWin = isSuccess ? 1 : 0;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }

    private void OnResEscortRobFinish(Message message)
    {
        ResEscortRobFinishMessage res = (ResEscortRobFinishMessage)message;
        _isBattleSuccess = res.IsWin == 1;
        // Rewards from the previous robbery are discarded before the new ones are copied in as
        // RewardItem entries.
        _robReward.Clear();
        List<ItemInfo> reward = res.GetReward();
        for (int i = 0; i < reward.Count; i++)
        {
            RewardItem item = new RewardItem();
            item.itemId = reward[i].ItemId;
            item.itemCount = reward[i].ItemCount;
            _robReward.Add(item);
        }
        if (EscortBattleFinishedEvent != null)
        {
            EscortBattleFinishedEvent(_isBattleSuccess);
        }
    }
}
