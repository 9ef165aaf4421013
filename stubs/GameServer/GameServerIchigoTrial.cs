// Stand-in for the game server's Ichigo trial (the falling balls): the first ReqIchigoBall starts a player's run of
// IchigoTrialSeconds; each asks new balls for the roads given (a ball of a kind of the sphere table, by a random of
// the player's own, and every IchigoTimeBallEvery-th ask a time ball rolling in from a side), answered with
// ResIchigoBall (a ball a road, kind 0 on the roads not asked, with the run's score and seconds left). A ball the player caught or hit (ReqIchigoBallClick)
// counts once: a plus ball (kinds up to Plus) adds its kind to the score, a reduction ball takes its kind less Plus off,
// a bomb (unless he defends) takes IchigoBombSeconds off the time left, a time ball adds IchigoTimeBallSeconds. When
// the time is up (seen at the next ask or catch) the run ends: the score is paid in Ichigo currency and ResIchigoGameOver says so.
using System;
using System.Collections.Generic;

public class GameServerIchigoTrial
{
    public DateTime end; // the run's end, MinValue: no run
    public int score;
    public int asks;
    public int nextUid;
    public Dictionary<string, int> balls = new Dictionary<string, int>(); // the balls out, by uid: their kinds
    public Random random;
}

public partial class GameServerState
{
    public const int IchigoTrialSeconds = 30;
    public const int IchigoBombSeconds = 10;
    public const int IchigoTimeBallSeconds = 5;
    public const int IchigoTimeBallEvery = 10;

    private Dictionary<long, GameServerIchigoTrial> _ichigoTrials = new Dictionary<long, GameServerIchigoTrial>(); // by player id

    public GameServerIchigoTrial GetIchigoTrial(GameServerPlayer player)
    {
        lock (_lock)
        {
            GameServerIchigoTrial trial;
            if (!_ichigoTrials.TryGetValue(player.playerId, out trial))
            {
                trial = new GameServerIchigoTrial() { end = DateTime.MinValue, random = new Random((int)player.playerId) };
                _ichigoTrials.Add(player.playerId, trial);
            }
            return trial;
        }
    }
}

public partial class GameServerConnection
{
    private bool HandleIchigoTrial(Message message)
    {
        ReqIchigoBallMessage ask = message as ReqIchigoBallMessage;
        ReqIchigoBallClickMessage click = message as ReqIchigoBallClickMessage;
        if (ask == null && click == null)
        {
            return false;
        }
        GameServerIchigoTrial trial = _state.GetIchigoTrial(_player);
        lock (trial)
        {
            if (ask != null && trial.end == DateTime.MinValue)
            {
                trial.end = _state.Now.AddSeconds(GameServerState.IchigoTrialSeconds);
                trial.score = 0;
                trial.asks = 0;
                trial.balls.Clear();
            }
            if (trial.end == DateTime.MinValue)
            {
                return true; // no run
            }
            int kind;
            if (click != null && trial.balls.TryGetValue(click.Uid, out kind))
            {
                trial.balls.Remove(click.Uid);
                CatchIchigoBall(trial, kind, click.IsDefend == 1);
            }
            if (_state.Now >= trial.end)
            {
                trial.end = DateTime.MinValue;
                ChangeAttribute(PlayerAttributeType.IchigoCurrency, _player.ichigoCurrency + trial.score);
                Send(new ResIchigoGameOverMessage() { Score = trial.score });
            }
            else if (ask != null)
            {
                ResIchigoBallMessage res = NewIchigoBalls(trial, ask.GetRoadIds());
                res.Score = trial.score;
                res.LeftTime = (int)Math.Ceiling((trial.end - _state.Now).TotalSeconds);
                Send(res);
            }
        }
        return true;
    }

    private static void CatchIchigoBall(GameServerIchigoTrial trial, int kind, bool isDefend)
    {
        if (kind <= (int)IchigoTrialBallManager.BallType.Plus)
        {
            trial.score += kind;
        }
        else if (kind <= (int)IchigoTrialBallManager.BallType.Reduction)
        {
            trial.score = Math.Max(0, trial.score - (kind - (int)IchigoTrialBallManager.BallType.Plus));
        }
        else if (kind == (int)IchigoTrialBallManager.BallType.Bomb && !isDefend)
        {
            trial.end = trial.end.AddSeconds(-GameServerState.IchigoBombSeconds);
        }
        else if (kind == (int)IchigoTrialBallManager.BallType.Time)
        {
            trial.end = trial.end.AddSeconds(GameServerState.IchigoTimeBallSeconds);
        }
    }

    private ResIchigoBallMessage NewIchigoBalls(GameServerIchigoTrial trial, List<int> roadIds)
    {
        List<IchigoTrialSphereConfig> kinds = _state.Config.ichigoTrialSphereConfig.ConfigList.FindAll(c => c.Id != (int)IchigoTrialBallManager.BallType.Time);
        ResIchigoBallMessage res = new ResIchigoBallMessage();
        foreach (int road in roadIds.FindAll(road => road >= 0)) // the time ball's road (-1) asks nothing
        {
            while (res.GetBalls().Count <= road)
            {
                res.GetBalls().Add(new RoadBall());
            }
            RoadBall ball = res.GetBalls()[road];
            ball.BallId = kinds[trial.random.Next(kinds.Count)].Id;
            ball.Uid = (++trial.nextUid).ToString();
            trial.balls.Add(ball.Uid, ball.BallId);
        }
        if (++trial.asks % GameServerState.IchigoTimeBallEvery == 0)
        {
            res.IsRefreshTimeBall = 1;
            res.IsRight = trial.random.Next(2);
            res.TimeBallUid = (++trial.nextUid).ToString();
            trial.balls.Add(res.TimeBallUid, (int)IchigoTrialBallManager.BallType.Time);
        }
        return res;
    }
}
