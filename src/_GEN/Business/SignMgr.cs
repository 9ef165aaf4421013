/*
 * Tracks the player's monthly sign-in state, which is filled and updated only from server
 * responses. The constructor subscribes to three sign-in protocol responses, to level-record
 * changes and to VIP privilege changes. The info response sets the state from the server, the
 * reset response moves the day forward, and the result response counts a successful sign-in. The
 * unlock check runs on the first start and on each level-record change. Once the system is
 * unlocked it stays unlocked until the next OnStart(true).
 */
using System;

public class SignMgr : GameSystem
{
    /// <summary>
    /// 数据改变的回调
    /// </summary>
    public event Callback OnSignInfoChangeEvent;
    /// <summary>
    /// 收到签到系统信息
    /// </summary>
    public event Callback OnReceiveSignInfoMessageEvent;

    /// <summary>
    /// Raised only when CanResignBySoul actually changes value, which happens from VIP privilege
    /// updates.
    /// </summary>
    public event Callback OnSetCanResignBySoulEvent;

    private bool _isSignedToday;
    private int _signedNum;
    private DateTime _curDate;
    /// <summary>
    /// True only after a successful sign-in result; the info and reset responses clear it again.
    /// </summary>
    private bool _isSignChange;
    private bool _isSystemUnlock;
    private bool _canResignBySoul;

    public bool IsSystemOpen
    {
        get { return _isSystemUnlock; }
    }

    public int SignedDays { get { return _signedNum; } }
    public bool IsSignedToday
    {
        get
        {
            return _isSignedToday;
        }
        set
        {
            _isSignedToday = value;
        }
    }
    public DateTime CurDate { get { return _curDate; } }
    public bool IsSignChange { get { return _isSignChange; } }
    public bool CanResignBySoul
    {
        get
        {
            return _canResignBySoul;
        }
        private set
        {
            // Listeners fire only on a real change, so setting true twice raises the event once.
            if (_canResignBySoul == value) return;
            _canResignBySoul = value;
            if (OnSetCanResignBySoulEvent != null)
                OnSetCanResignBySoulEvent();
        }
    }


    public SignMgr()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResSigninInfoMessage += ResSignInfoMessage;
        protocol.OnResResetSigninMessage += ResSignResetMessage;
        protocol.OnResSigninMessage += ResSignResultMessage;

        GameManager gm = Singleton<GameManager>.Instance;
        gm.Mission.OnLevelRecordChangedEvent += OnUpdateLevelRecord;
        gm.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
    }

    /// <summary>
    /// Each group of handlers is removed only when its singleton still exists at teardown.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResSigninInfoMessage -= ResSignInfoMessage;
            protocol.OnResResetSigninMessage -= ResSignResetMessage;
            protocol.OnResSigninMessage -= ResSignResultMessage;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.Mission.OnLevelRecordChangedEvent -= OnUpdateLevelRecord;
        }
    }

    /// <summary>
    /// Only the initial start resets the unlock flag and checks it again; later starts keep the
    /// current state.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        _isSystemUnlock = false;
        OnUpdateLevelRecord();
    }

    /// <summary>
    /// The early return means the unlock manager is told only once. The check compares the last
    /// Normal-difficulty level id against NeedLevel of config 1. For example, with NeedLevel 10 a
    /// last id of 10 unlocks the system and 9 does not.
    /// </summary>
    public void OnUpdateLevelRecord()
    {
        if (_isSystemUnlock)
        {
            return;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        SignInSetting setting = Singleton<ConfigManager>.Instance.SignSetting.GetConfigById(1);
        int lastLevelDifficultId = gm.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal);
        if (lastLevelDifficultId >= setting.NeedLevel)
        {
            _isSystemUnlock = true;
            gm.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Sign, true, 0);
        }
    }

    /// <summary>
    /// A FillSign privilege value above zero allows resigning; zero or less turns it off.
    /// </summary>
    private void OnVipPrivilegeChange()
    {
        if (Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.FillSign).Value > 0)
        {
            CanResignBySoul = true;
        }
        else
        {
            CanResignBySoul = false;
        }
    }

    /// <summary>
    /// When isNormal is true the request has Type 0, otherwise Type 1. The result handler marks
    /// today as signed only for Type 0. Nothing is sent when the network singleton is null.
    /// </summary>
    public void ReqSignMessage(bool isNormal)
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            ReqSigninMessage msg = new ReqSigninMessage();
            msg.Type = isNormal ? 0 : 1;
            network.SendMessage(msg, false);
        }
    }

    private void ResSignInfoMessage(Message msg)
    {
        ResSigninInfoMessage resMsg = msg as ResSigninInfoMessage;
        SigninInfo info = resMsg.SignInfo;
        TimeConverter.SetDateTimeOffset(resMsg.TimezoneOffset);
        // Any nonzero TodaySigned counts as signed today.
        _isSignedToday = info.TodaySigned != 0;
        _signedNum = info.MonthSignedNum;
        // A fresh snapshot from the server has no pending local change.
        _isSignChange = false;
        _curDate = TimeConverter.ConvertUnixTimeToDateTime(info.SystemTime);
        if (OnReceiveSignInfoMessageEvent != null)
        {
            OnReceiveSignInfoMessageEvent();
        }
    }

    /// <summary>
    /// This moves to the next day. For example, Jan 31 becomes Feb 1, the months differ and the
    /// count resets to 0, while Jan 30 becomes Jan 31 and keeps the count. Today is unsigned in
    /// both cases.
    /// </summary>
    private void ResSignResetMessage(Message msg)
    {
        int curMonth = _curDate.Month;
        _curDate = _curDate.AddDays(1);
        int newMonth = _curDate.Month;
        if (curMonth != newMonth)
        {
            _signedNum = 0;
        }
        _isSignedToday = false;
        _isSignChange = false;

        if (OnSignInfoChangeEvent != null)
        {
            OnSignInfoChangeEvent();
        }
    }

    /// <summary>
    /// Only Msg 0 changes state; any other value is ignored and raises no event. Each success adds
    /// one to the monthly count for both types, but only Type 0 marks today as signed.
    /// </summary>
    private void ResSignResultMessage(Message msg)
    {
        ResSigninMessage resMsg = msg as ResSigninMessage;
        if (resMsg.Msg == 0)
        {
            _signedNum++;
            if (resMsg.Type == 0)
            {
                _isSignedToday = true;
            }
            _isSignChange = true;
            if (OnSignInfoChangeEvent != null)
            {
                OnSignInfoChangeEvent();
            }
        }
    }
}
