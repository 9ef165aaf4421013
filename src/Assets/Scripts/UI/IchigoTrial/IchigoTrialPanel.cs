using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 蓝染试炼(一护试炼)界面: 开始后像 IchigoTrialBallManager 那样每秒为空出来的路要新球(TrialMgr.ReqNormalBall),
/// 球(templateBall 的复制, 它的 UILabel 显示球的种类 IchigoTrialBallManager.BallType)在 GetBallDropTime 内落到底;
/// 点到的球交给服务器结算(ReqNormalBallClick), 落到底的球不算。显示得分和剩余时间, 时间用完时试炼结束, 显示最后的得分。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class IchigoTrialPanel : MonoBehaviour
{
    public UIButton btnHome;
    public UIButton btnStart;
    public UILabel labelScore;
    public UILabel labelTime;
    public UIButton templateBall;
    public int totalRoad = 3;
    public float defaultSpace = 200f;
    public float defaultHight = 400f;

    class Ball
    {
        public UIButton button;
        public int roadId; // 时间球为 -1
        public string uid;
        public float time;
        public float dropTime;
    }

    private OpenClosePanel _openClosePanel;
    private List<Ball> _ballList = new List<Ball>();
    private List<UIButton> _freeBallList = new List<UIButton>();
    private List<int> _reqRoadIdList = new List<int>();
    private TimerEvent _timeEvent;

    void Awake()
    {
        if (btnHome == null || btnStart == null || labelScore == null || labelTime == null || templateBall == null || templateBall.GetComponent<UILabel>() == null)
        {
            if (Global.DEBUG)
                Debug.LogError("IchigoTrialPanel component not bind!");
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnCloseStartEvent += StopTrial;
        templateBall.gameObject.SetActive(false);
        EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnStart.onClick, OnStartClick);

        TrialMgr trialMgr = Singleton<GameManager>.Instance.TrialMgr;
        trialMgr.RefreshNormalBallEvent += OnRefreshBall;
        trialMgr.OnRecieveGameOverEvnet += OnGameOver;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnCloseStartEvent -= StopTrial;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.TrialMgr.RefreshNormalBallEvent -= OnRefreshBall;
            gameMgr.TrialMgr.OnRecieveGameOverEvnet -= OnGameOver;
        }
        if (_timeEvent != null)
        {
            _timeEvent.Cancel();
        }
    }

    void OnStartClick()
    {
        if (_timeEvent != null)
        {
            return;
        }
        _reqRoadIdList.Clear();
        for (int i = 0; i < totalRoad; i++)
        {
            _reqRoadIdList.Add(i);
        }
        btnStart.isEnabled = false;
        _timeEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
    }

    void Tick()
    {
        Singleton<GameManager>.Instance.TrialMgr.ReqNormalBall(_reqRoadIdList);
        _reqRoadIdList.Clear();
    }

    void Update()
    {
        for (int i = _ballList.Count - 1; i >= 0; i--)
        {
            Ball ball = _ballList[i];
            ball.time += Time.unscaledDeltaTime;
            Vector3 position = ball.button.transform.localPosition;
            position.y = defaultHight * (1f - ball.time / ball.dropTime);
            ball.button.transform.localPosition = position;
            if (ball.time >= ball.dropTime)
            {
                RemoveBall(ball); // 落到底, 没接住
            }
        }
    }

    void OnRefreshBall(List<RoadBall> ballList, bool isRefreshTimeBall, bool isRight, string timeBallUid)
    {
        if (_timeEvent == null)
        {
            return;
        }
        for (int i = 0; i < ballList.Count; i++)
        {
            if (ballList[i].BallId != 0)
            {
                SpawnBall(ballList[i].BallId, i, ballList[i].Uid, defaultSpace * i);
            }
        }
        if (isRefreshTimeBall)
        {
            SpawnBall((int)IchigoTrialBallManager.BallType.Time, -1, timeBallUid, isRight ? defaultSpace * totalRoad : -defaultSpace);
        }
        UpdateScore();
    }

    void SpawnBall(int ballId, int roadId, string uid, float x)
    {
        UIButton button;
        if (_freeBallList.Count > 0)
        {
            button = _freeBallList[_freeBallList.Count - 1];
            _freeBallList.RemoveAt(_freeBallList.Count - 1);
        }
        else
        {
            button = Instantiate(templateBall, templateBall.transform.parent) as UIButton;
        }
        Ball ball = new Ball();
        ball.button = button;
        ball.roadId = roadId;
        ball.uid = uid;
        ball.dropTime = Singleton<GameManager>.Instance.TrialMgr.GetBallDropTime(ballId) / 1000;
        button.onClick.Clear();
        EventDelegate.Add(button.onClick, delegate { OnBallClick(ball); });
        button.GetComponent<UILabel>().text = ballId.ToString();
        button.transform.localPosition = new Vector3(x, defaultHight, 0f);
        button.gameObject.SetActive(true);
        _ballList.Add(ball);
    }

    void OnBallClick(Ball ball)
    {
        if (!_ballList.Contains(ball))
        {
            return;
        }
        Singleton<GameManager>.Instance.TrialMgr.ReqNormalBallClick(ball.uid, false);
        RemoveBall(ball);
    }

    void RemoveBall(Ball ball)
    {
        _ballList.Remove(ball);
        ball.button.gameObject.SetActive(false);
        _freeBallList.Add(ball.button);
        if (ball.roadId >= 0 && _timeEvent != null)
        {
            _reqRoadIdList.Add(ball.roadId);
        }
    }

    void UpdateScore()
    {
        TrialMgr trialMgr = Singleton<GameManager>.Instance.TrialMgr;
        labelScore.text = trialMgr.Score.ToString();
        labelTime.text = StringBuilderExtension.TimeToString6(trialMgr.LeftTime);
    }

    void OnGameOver()
    {
        if (_timeEvent == null)
        {
            return;
        }
        StopTrial();
        UpdateScore();
    }

    // 试炼结束或关闭界面: 不再要球, 落着的球都收起
    void StopTrial()
    {
        if (_timeEvent != null)
        {
            _timeEvent.Cancel();
            _timeEvent = null;
        }
        while (_ballList.Count > 0)
        {
            RemoveBall(_ballList[0]);
        }
        if (btnStart != null)
        {
            btnStart.isEnabled = true;
        }
    }

    void OnOpenMainPanel()
    {
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            mainSceneUIMgr.ClosePanel(PanelType.IchigoTrialPanel);
        }
    }
}
