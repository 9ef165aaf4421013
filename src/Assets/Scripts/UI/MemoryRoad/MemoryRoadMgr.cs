/*
 * Tracks the next stage and the remaining attempts as last sent by the server, checks whether a
 * run can start, and prepares and starts the battle against the stage's enemy. When a Memory Road
 * battle ends, it sends the result. The next info reply after that stores the rewards and raises
 * MemoryRoadFinishedEvent; any other info reply only updates the stage and attempts. Subscriptions
 * are made in Init and removed in Unit.
 */
using System.Collections.Generic;

/// <summary>
/// 记忆之路(BattleSystemType.MemoryRoad)
/// 出战的角色(FightingCharacter)改变时发出 FightCharacterChangedEvent; 登出时清空
/// 按关(MemoryRoadStageConfig, 敌人 EnemyId, 战斗关卡 Scene)依次挑战, 每次挑战用掉一次次数; 服务器给出下一关和剩余次数,
/// 胜利时发放该关的奖励(MemoryRoadRewardConfig: 第一次胜过为 BaseReward, 走完一轮后再胜为 CycleReward)。
/// 服务器记下结果后发出 MemoryRoadFinishedEvent。
/// </summary>
public class MemoryRoadMgr : LevelUnlockSystem
{
    public static MemoryRoadSetting GetMemoryRoadSetting()
    {
        // Always reads the setting row with id 1.
        return Singleton<ConfigManager>.Instance.MemoryRoadSetting.GetConfigById(1);
    }

    private int _fightingCharacter;
    private int _curStageId; // 下一个要挑战的关
    private int _leftTimes;
    /// <summary>
    /// Set from sending the finish request until the next info reply arrives, which marks that
    /// reply as the battle's result.
    /// </summary>
    private bool _isFinishing; // 等服务器记下战斗结果
    private bool _isSuccess;
    private List<ItemInfo> _rewardItems = new List<ItemInfo>();

    public event Callback<int> FightCharacterChangedEvent; // 新的出战角色 id
    public event Callback<bool> MemoryRoadFinishedEvent; // 记忆之路战斗结束，是否胜利

    /// <summary>
    /// 出战的角色 id
    /// </summary>
    public int FightingCharacter
    {
        get { return _fightingCharacter; }
        set
        {
            if (_fightingCharacter == value)
            {
                return;
            }
            _fightingCharacter = value;
            if (FightCharacterChangedEvent != null)
            {
                FightCharacterChangedEvent(_fightingCharacter);
            }
        }
    }

    public int CurStageId
    {
        get { return _curStageId; }
    }

    public int LeftTimes
    {
        get { return _leftTimes; }
    }

    /// <summary>上一次胜利的奖励</summary>
    public List<ItemInfo> RewardItems
    {
        get { return _rewardItems; }
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.MemoryRoad; }
    }

    /// <summary>
    /// Read from the setting on every access.
    /// </summary>
    protected override int OpenLevel
    {
        get { return GetMemoryRoadSetting().ActiveLevel; }
    }

    public override void Init()
    {
        base.Init();
        Singleton<GameManager>.Instance.Battle.OnBattleFinishedEvent += OnBattleFinished;
        Singleton<UnityNetWork>.Instance.Protocol.OnResMemoryRoadInfoMessage += OnResMemoryRoadInfo;
    }

    public override void Unit()
    {
        base.Unit();
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // GameManager and the network may already be gone when Unit runs, hence the null checks.
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleFinishedEvent -= OnBattleFinished;
        }
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResMemoryRoadInfoMessage -= OnResMemoryRoadInfo;
        }
    }

    public override void OnLogout()
    {
        // Fields are set directly, so FightCharacterChangedEvent is not raised on logout.
        _fightingCharacter = 0;
        _curStageId = 0;
        _leftTimes = 0;
        _isFinishing = false;
        _rewardItems.Clear();
    }

    public StartMemoryRoadResult CanStartMemoryRoad()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Checks run in this order, so a player below ActiveLevel gets MemoryRoadLocked even while
        // in battle. A stage id of 0, or one without a config, counts as invalid.
        if (gameMgr.MainPlayer.PlayerInfo.PlayerLevel < GetMemoryRoadSetting().ActiveLevel)
        {
            return StartMemoryRoadResult.MemoryRoadLocked;
        }
        if (gameMgr.Battle.IsInBattle)
        {
            return StartMemoryRoadResult.InMemoryRoadIgnored;
        }
        if (_curStageId == 0 || Singleton<ConfigManager>.Instance.MemoryRoadStageConfig.GetConfigById(_curStageId) == null)
        {
            return StartMemoryRoadResult.InvalidMemoryRoad;
        }
        if (_leftTimes <= 0)
        {
            return StartMemoryRoadResult.NoTimes;
        }
        return StartMemoryRoadResult.Success;
    }

    /// <summary>战斗准备: 出战角色对下一关的敌人</summary>
    public void PrepareMemoryRoad()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Expects a config to exist for _curStageId, which CanStartMemoryRoad and MemoryRoadPanel
        // both check.
        MemoryRoadStageConfig config = Singleton<ConfigManager>.Instance.MemoryRoadStageConfig.GetConfigById(_curStageId);
        // When no character is set here, the mission's fighting character is used.
        int charId = _fightingCharacter != 0 ? _fightingCharacter : gameMgr.Mission.FightingCharacter;
        gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.MemoryRoad, charId, config.EnemyId, null);
    }

    /// <summary>出战角色挑战下一关(对手为该关的敌人)</summary>
    public void StartMemoryRoad()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Prepare runs first, so SelfFighterId is read only after the prepare call.
        PrepareMemoryRoad();
        int scene = Singleton<ConfigManager>.Instance.MemoryRoadStageConfig.GetConfigById(_curStageId).Scene;
        gameMgr.Battle.StartBattle(BattleSystemType.MemoryRoad, scene, gameMgr.BattlePrepareMgr.SelfFighterId, 0f, null, 1);
    }

    // 战斗结束: 服务器用掉一次次数, 胜利时到下一关并发放奖励
    private void OnBattleFinished(bool isSuccess)
    {
        // Battles of other systems are ignored.
        if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType != BattleSystemType.MemoryRoad)
        {
            return;
        }
        _isFinishing = true;
        _isSuccess = isSuccess;
        ReqMemoryRoadFinishMessage req = new ReqMemoryRoadFinishMessage();
        req.StageId = _curStageId;
        req.IsSuccess = isSuccess ? 1 : 0;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    private void OnResMemoryRoadInfo(Message msg)
    {
        ResMemoryRoadInfoMessage message = (ResMemoryRoadInfoMessage)msg;
        // Stage and attempts are updated on every reply, whether or not a result is pending.
        _curStageId = message.CurStageId;
        _leftTimes = message.LeftTimes;
        if (!_isFinishing)
        {
            return;
        }
        _isFinishing = false;
        // Replaces the list, so a list taken earlier from RewardItems keeps the old rewards.
        _rewardItems = message.GetRewards();
        if (MemoryRoadFinishedEvent != null)
        {
            MemoryRoadFinishedEvent(_isSuccess);
        }
    }
}
