/*
 * Relays the ball trial between the level's ball manager and the server. Requests go out through
 * ReqNormalBall and ReqNormalBallClick, and each reply overwrites Score and LeftTime before events
 * notify the level. Nothing is scored locally: both values come from the latest
 * ResIchigoBallMessage or ResIchigoGameOverMessage.
 */
using System.Collections.Generic;

/// <summary>
/// 蓝染试炼(一护试炼)的落球: 关卡里的 IchigoTrialBallManager 每秒为空出来的路要新球(ReqNormalBall), 服务器给出各路的新球
/// (有时还有一个从左或右滚来的时间球)，发出 RefreshNormalBallEvent; 主角接住或打到的球交给服务器结算(ReqNormalBallClick):
/// 加分球加分、减分球减分、炸弹(没有防御时)和时间球增减剩余时间(新球带来得分和剩余秒数: Score, LeftTime);
/// 时间用完时服务器发放得分的一护币并结束试炼，发出 OnRecieveGameOverEvnet。试炼设置在配置里时试炼开放。
/// 试炼在它自己的关卡(TRIAL_LEVEL)里进行: StartTrial 进入, LeaveTrial 回到主场景。
/// </summary>
public class TrialMgr : GameSystem
{
    public const int BALL_DROP_TIME = 3000; // 球落到底的毫秒数
    public const string TRIAL_LEVEL = "IchigoTrialLevel"; // 试炼的关卡

    public event Callback<List<RoadBall>, bool, bool, string> RefreshNormalBallEvent; // 各路的新球, 是否有时间球, 时间球是否从右边来, 时间球的 uid
    public event Callback OnRecieveGameOverEvnet;

    private int _score;
    private int _leftTime;

    /// <summary>本次试炼的得分</summary>
    public int Score
    {
        get { return _score; }
    }

    /// <summary>本次试炼剩余的秒数</summary>
    public int LeftTime
    {
        get { return _leftTime; }
    }

    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResIchigoBallMessage += OnResIchigoBall;
        protocol.OnResIchigoGameOverMessage += OnResIchigoGameOver;
    }

    public override void Unit()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResIchigoBallMessage -= OnResIchigoBall;
            net.Protocol.OnResIchigoGameOverMessage -= OnResIchigoGameOver;
        }
    }

    public override void OnStart(bool isInit)
    {
        // The trial is unlocked exactly when setting row 1 exists, and this is checked again on
        // every start.
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.IchigoTrial, Singleton<ConfigManager>.Instance.IchigoTrialSetting.FindConfigById(1) != null);
    }

    /// <summary>开始试炼: 进入试炼的关卡, 关卡开始时它的 IchigoTrialBallManager 开始要球</summary>
    public void StartTrial()
    {
        Singleton<LevelManager>.Instance.StartLevel(TRIAL_LEVEL);
    }

    /// <summary>离开试炼的关卡, 回到主场景的试炼界面</summary>
    public void LeaveTrial()
    {
        // The current system is set before the main level loads, so the main scene returns to the
        // trial screen.
        MainSceneUIManager.SetCurSystem(SystemType.IchigoTrial);
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.StartLevel(levelMgr.MainLevel);
    }

    /// <summary>球落到底的毫秒数</summary>
    public float GetBallDropTime(int ballId)
    {
        // ballId is not used: every ball takes BALL_DROP_TIME, 3000 ms, returned as a float.
        return BALL_DROP_TIME;
    }

    /// <summary>为这些路要新球</summary>
    public void ReqNormalBall(List<int> roadIdList)
    {
        ReqIchigoBallMessage req = new ReqIchigoBallMessage();
        // Road ids are appended to the message's own list, so an empty list sends a request for no
        // roads.
        req.GetRoadIds().AddRange(roadIdList);
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    /// <summary>主角接住或打到了球</summary>
    public void ReqNormalBallClick(string uid, bool isDefend)
    {
        ReqIchigoBallClickMessage req = new ReqIchigoBallClickMessage();
        req.Uid = uid;
        // isDefend is sent as 1 or 0; a bomb only changes the time when there is no defense.
        req.IsDefend = isDefend ? 1 : 0;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    private void OnResIchigoBall(Message msg)
    {
        ResIchigoBallMessage message = (ResIchigoBallMessage)msg;
        _score = message.Score;
        _leftTime = message.LeftTime;
        if (RefreshNormalBallEvent != null)
        {
            // Only the value 1 counts as true for IsRefreshTimeBall and IsRight. TimeBallUid is
            // passed along even when no time ball comes.
            RefreshNormalBallEvent(message.GetBalls(), message.IsRefreshTimeBall == 1, message.IsRight == 1, message.TimeBallUid);
        }
    }

    private void OnResIchigoGameOver(Message msg)
    {
        _score = ((ResIchigoGameOverMessage)msg).Score;
        // Game over forces LeftTime to 0 regardless of the last ball reply, while Score takes the
        // final value from the server.
        _leftTime = 0;
        if (OnRecieveGameOverEvnet != null)
        {
            OnRecieveGameOverEvnet();
        }
    }
}
