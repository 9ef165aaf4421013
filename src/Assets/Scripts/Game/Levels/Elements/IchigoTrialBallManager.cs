/*
 * Spawns and tracks the balls of a lane-based trial level, driven by the level manager's start
 * event and the trial manager's refresh and game-over events. OnLevelStart queues every road index
 * and starts a timer. When the level is not paused, Tick removes balls that left the time-ball
 * bounds and sends the queued road indices to the trial manager. The trial manager answers through
 * OnRefreshBall, which spawns one ball per road plus an optional time ball. BallCollision removes
 * a hit ball, plays effects, may report the hit, and requeues its road for the next Tick. Game
 * over stops the timer, despawns everything, and makes later collisions and EffectDamage calls do
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class IchigoTrialBallManager : SceneSingleton<IchigoTrialBallManager>
{
    public List<EventDelegate> onLevelStart;
    /// <summary>
    /// Ball ids as used by the spawn config lookup; BallCollision treats any id up to Plus (4) as a
    /// plus-type ball when choosing its effect.
    /// </summary>
    public enum BallType
    {
        Plus = 4,
        Reduction = 8,
        Bomb = 9,
        Time = 10,
    }

    public string bombFx;
    public string normalPlusFx;
    public float defaultSpace;
    public float defaultHight;
    public int normalDistence;
    public float firstBallLocation;
    public int totalRoad;

    public float timeBallLeft;
    public float timeBallHight;

    public float normalBallDisHight;
    public float DisHight { get { return normalBallDisHight; } }
    /// <summary>
    /// Live spawned balls, searched by BallCollision and CheckTimeBall; each entry keeps
    /// BallCollision subscribed until it is removed.
    /// </summary>
    List<IchigoTrialBall> _ballInfoList = new List<IchigoTrialBall>();
    /// <summary>
    /// Last RoadBall received for each road index, read by EffectDamage; a road whose refreshed
    /// ball id was 0 keeps its previous entry.
    /// </summary>
    Dictionary<int ,RoadBall> _allRoadInfo = new Dictionary<int ,RoadBall>();
    /// <summary>
    /// Road indices waiting for a new ball; Tick sends and clears them, and BallCollision adds one
    /// per collision, including -1 for a time ball.
    /// </summary>
    List<int> _reqRoadIdList = new List<int>();

    bool _isGameOver;

    TimerEvent _timeEvent;

    protected override void Awake()
    {
        base.Awake();
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartEvent += OnLevelStart;
        levelMgr.LevelLoadedEvent += OnLevelLoaded;
        levelMgr.PlayerDyingEvent += OnPlayerDie;

        var trialMgr = Singleton<GameManager>.Instance.TrialMgr;
        trialMgr.RefreshNormalBallEvent += OnRefreshBall;
        trialMgr.OnRecieveGameOverEvnet += OnGameOver;
    }

    protected override void OnDestroy()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartEvent -= OnLevelStart;
            levelMgr.LevelLoadedEvent -= OnLevelLoaded;
            levelMgr.PlayerDyingEvent -= OnPlayerDie;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            var trialMgr = gameMgr.TrialMgr;
            trialMgr.RefreshNormalBallEvent -= OnRefreshBall;
            trialMgr.OnRecieveGameOverEvnet -= OnGameOver;
        }
        ClearTimer();
        base.OnDestroy();
    }

    private void ClearTimer()
    {
        if (_timeEvent != null)
        {
            _timeEvent.Cancel();
            _timeEvent = null;
        }
    }
    private void OnLevelStart()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        _isGameOver = false;

        // Queues every road from 0 to totalRoad-1 so the first Tick asks for a full row; with
        // totalRoad 0 nothing is requested.
        _reqRoadIdList.Clear();
        for (int i = 0; i < totalRoad; i++)
        {
            _reqRoadIdList.Add(i);
        }
        // Runs on unscaled time, so the time scale does not affect it; Tick checks the level's
        // pause flags itself instead.
        _timeEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);

        EventDelegate.Execute(onLevelStart);
    }
    private void OnLevelLoaded()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
    }
    private void OnPlayerDie(ActorBasicState actor)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
    }
    void Tick()
    {
        LevelManager _levelManager = Singleton<LevelManager>.Instance;
        // While paused, queued roads stay in the list and are sent on the first unpaused Tick.
        if (_levelManager.IsActorPaused || _levelManager.IsScenePaused)
        {
            return;
        }

        // Runs before the request so roads freed by out-of-bounds balls go out in this same Tick.
        CheckTimeBall();

        Singleton<GameManager>.Instance.TrialMgr.ReqNormalBall(_reqRoadIdList);
        _reqRoadIdList.Clear();
    }

    void CheckTimeBall()
    {
        for (int i = 0; i < _ballInfoList.Count; i++)
        {
            var ball = _ballInfoList[i];
            var pos = ball.transform.localPosition;
            // The bounds match the time ball's spawn points: with timeBallLeft -1, defaultSpace 1
            // and totalRoad 5, a ball is removed once x is below -1 or above 4. The null collider
            // makes BallCollision treat this as a removal without a player hit.
            if (pos.x < timeBallLeft || pos.x > defaultSpace * totalRoad + timeBallLeft)
            {
                BallCollision(_ballInfoList[i].RoadId, null);
            }
        }
    }
    void OnRefreshBall(List<RoadBall> ballList, bool isRefreshTimeBall, bool isRight, string timeBallUid)
    {
        for (int i = 0; i < ballList.Count; i++)
        {
            var roadBall = ballList[i];
            if (roadBall.BallId == 0)
            {
                //0是暂时当没有的球来处理
                continue;
            }
            SetAllRoadInfo(i, roadBall);
            // The list index is the road index: with firstBallLocation 0.5 and defaultSpace 1,
            // road 2 spawns at x 2.5.
            var tmpX = firstBallLocation + defaultSpace * i;
            var tmpY = defaultHight;
            Vector3 position = new Vector3(tmpX, tmpY, 0);
            var roadIndex = i;
            var uid = roadBall.Uid;

            SpawnBall(roadBall.BallId, roadIndex, position, uid);
        }

        if (isRefreshTimeBall)
        {
            float timePosX = timeBallLeft;
            if (isRight)
            {
                timePosX = defaultSpace * totalRoad + timeBallLeft;
            }
            var timePosY = timeBallHight;
            var timePosition = new Vector3(timePosX, timePosY, 0);
            var timeUid = timeBallUid;
            // Road id -1 marks the time ball; it gets no _allRoadInfo entry.
            SpawnBall((int)BallType.Time, -1, timePosition, timeUid, isRight);
        }
    }

    void SpawnBall(int ballId, int roadId, Vector3 posion, string uId, bool isRight = false)
    {
        ActorSpecialConfig.Config config = ActorSpecialConfig.GetResource(ActorSpecialConfig.ResourceType.IchigoTrialBall, ballId);
        // If the spawn returns null, the ball is neither tracked nor subscribed.
        Transform ball = Singleton<ActorResourceManager>.Instance.Spawn(config.actorPrefab, posion, true);
        if (ball != null)
        {
            var ballInfo = ball.GetComponent<IchigoTrialBall>();
            ballInfo.SetInfo(ballId, roadId, uId, isRight);
            ballInfo.onCollisionEnter += BallCollision;
            _ballInfoList.Add(ballInfo);
        }
    }

    void SetAllRoadInfo(int roadId,RoadBall ball)
    {
        if (_allRoadInfo.ContainsKey(roadId))
        {
            _allRoadInfo[roadId] = ball;
        }
        else
        {
            _allRoadInfo.Add(roadId,ball);
        }
    }

    public void BallCollision(int roadId, Collider2D col)
    {
        if (_isGameOver)
        {
            return;
        }
        // isEnper stays true for calls without a collider, such as from CheckTimeBall, and for
        // colliders outside the HurtCollider layer; it is false only for a HurtCollider hit.
        bool isEnper = true;
        if (col != null)
        {
            isEnper = col.gameObject.layer != LayerMask.NameToLayer("HurtCollider");
        }

        var ballId = 0;
        var uId = string.Empty;
        Transform transform = this.transform;
        // Only the first ball on this road is removed; if none matches, ballId stays 0, uId stays
        // empty, and effects play at the manager's own transform.
        for (int i = 0; i < _ballInfoList.Count; i++)
        {
            var tmpBall = _ballInfoList[i];
            if (tmpBall.RoadId == roadId)
            {
                ballId = tmpBall.BallId;
                uId = tmpBall.UId;
                tmpBall.onCollisionEnter -= BallCollision;
                Singleton<ActorResourceManager>.Instance.Despawn(_ballInfoList[i].transform);
                transform = _ballInfoList[i].transform;
                _ballInfoList.RemoveAt(i);
                break;
            }
        }
        var effectManager = Singleton<EffectManager>.Instance;
        if (ballId == (int)BallType.Bomb)
        {
            effectManager.PlayEffect(bombFx, transform.position, transform.rotation, null);
        }
        else if (ballId <= (int)BallType.Plus && !isEnper)
        {
            effectManager.PlayEffect(normalPlusFx, transform.position, transform.rotation, null);
        }
        bool isDefend = Singleton<LevelManager>.Instance.MainPlayer.IsDefending;
        if (!isEnper)
        {
            // A HurtCollider hit is reported unless the player is defending, but a bomb is
            // reported even while defending, with isDefend passed along.
            if (!isDefend || ballId == (int)BallType.Bomb)
            {
                Singleton<GameManager>.Instance.TrialMgr.ReqNormalBallClick(uId, isDefend);
            }
        }
        // The road is requeued whether or not a ball was found, so the next Tick asks for a
        // replacement.
        SetReqRoadList(roadId);
    }

    void SetReqRoadList(int roadIndex)
    {
        // -2 is the only rejected value; the -1 from a time ball is queued.
        if (roadIndex == -2)
        {
            Debug.LogWarning("can't find roadIndex ");
            return;
        }
        _reqRoadIdList.Add(roadIndex);
    }

    void DespawnAll()
    {
        for (int i = 0; i < _ballInfoList.Count; i++)
        {
            IchigoTrialBall ball = _ballInfoList[i];
            ball.onCollisionEnter -= BallCollision;
            Singleton<ActorResourceManager>.Instance.Despawn(ball.transform);
        }
        _ballInfoList.Clear();
        _allRoadInfo.Clear();
    }
    /// <summary>
    /// The flag is set first so any collision raised during teardown returns early, and the timer
    /// is cancelled so Tick stops sending requests.
    /// </summary>
    void OnGameOver()
    {
        _isGameOver = true;
        ClearTimer();
        DespawnAll();
    }

    public void EffectDamage(Transform transform)
    {
        if (!_isGameOver)
        {
            var posion = transform.position.x;
            // Maps world x to a road by flooring x / defaultSpace: x 2.7 with defaultSpace 1 gives
            // road 2. That road must already be in _allRoadInfo, or the dictionary indexer throws
            // KeyNotFoundException.
            var roadId = Mathf.FloorToInt(posion / defaultSpace);
            var roadBall = _allRoadInfo[roadId];
            bool isDefend = Singleton<LevelManager>.Instance.MainPlayer.IsDefending;
            Singleton<GameManager>.Instance.TrialMgr.ReqNormalBallClick(roadBall.Uid, isDefend);
        }
    }
}
