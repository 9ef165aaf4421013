/*
 * Tracks one gang challenge activity: the constructor and UpdateActivity take the server's
 * seconds-until-close, and UpdateActivitySelfInfo takes the player's challenge cooldown. Each is
 * stored as an absolute deadline on TimeManager's SystemTime. UpdateActivityCloseTime and
 * UpdateActivityCD are meant to be polled to recompute the remaining seconds from those deadlines.
 * Info whose InstanceId differs from this activity's id is ignored.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// 挑战活动信息
/// </summary>
public class ActivityInfo
{
    private int _id;
    private GangInstanceInfo _info;
    private GangInstanceSelfInfo _selfInfo;
    private float _activityCloseTime; //关闭时间
    private float _activityCloseLeftTime; //关闭剩余时间
    private float _activityCoolingTime; //冷却时间
    private float _activityCD; //冷却剩余时间

    public ActivityInfo(GangInstanceInfo info)
    {
        _id = info.InstanceId;
        _info = info;
        // ResetSec becomes a deadline. For example, ResetSec 60 at SystemTime 1000 gives a close
        // time of 1060; polling at 1025 leaves 35, and polling at 1070 clamps to 0.
        _activityCloseLeftTime = info.ResetSec;
        _activityCloseTime = _activityCloseLeftTime + Singleton<TimeManager>.Instance.SystemTime;

        GangActivityMgr gangActivityMgr = Singleton<GameManager>.Instance.GangActivityMgr;
        GangInstanceSelfInfo selfInfo = gangActivityMgr.GetGangActivitySelfInfoByInstanceID(_id);
        UpdateActivitySelfInfo(selfInfo);
    }

    public int Id
    {
        get { return _id; }
    }

    public bool IsOpened
    {
        // Reads the last server values, not the counted-down _activityCloseLeftTime, so it changes
        // only when UpdateActivity stores new info.
        get { return _info.ResetSec > 0 && _info.Hp > 0; }
    }

    public GangInstanceInfo Info
    {
        get { return _info; }
    }

    public GangInstanceSelfInfo SelfInfo
    {
        get { return _selfInfo; }
    }

    public float ActivityCloseLeftTime
    {
        get { return _activityCloseLeftTime; }
    }

    public float ActivityCD
    {
        get { return _activityCD; }
    }

    public void UpdateActivity(GangInstanceInfo info)
    {
        // A mismatched id leaves every field unchanged; the warning is written only when
        // Global.DEBUG is set.
        if (_id != info.InstanceId)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Gang activity id mismatch! Id {0}, newId {1}", _id, info.InstanceId));
            }
            return;
        }
        _info = info;
        _activityCloseLeftTime = info.ResetSec;
        _activityCloseTime = _activityCloseLeftTime + Singleton<TimeManager>.Instance.SystemTime;
    }

    public void UpdateActivitySelfInfo(GangInstanceSelfInfo info)
    {
        if (_id != info.InstanceId)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Gang activity id mismatch! Id {0}, newId {1}", _id, info.InstanceId));
            }
            return;
        }
        _selfInfo = info;
        _activityCD = info.ChallengeCD;
        _activityCoolingTime = _activityCD + Singleton<TimeManager>.Instance.SystemTime;
    }

    public void UpdateActivityCloseTime()
    {
        // Once the remaining time reaches 0 it is no longer recomputed; only a new UpdateActivity
        // call restarts the countdown.
        if (_activityCloseLeftTime > 0)
        {
            _activityCloseLeftTime = Mathf.Max(_activityCloseTime - Singleton<TimeManager>.Instance.SystemTime, 0);
        }
    }

    public void UpdateActivityCD()
    {
        if (_activityCD > 0)
        {
            _activityCD = Mathf.Max(_activityCoolingTime - Singleton<TimeManager>.Instance.SystemTime, 0);
        }
    }
}
