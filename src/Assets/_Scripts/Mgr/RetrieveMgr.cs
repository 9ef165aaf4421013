/*
 * Keeps the server's list of past days that still hold missed stamina exchanges or experience. It
 * checks whether the player can pay the soul stones to recover them and sends the request; the
 * server does the recovery. Each incoming list replaces the old one, sets whether the Retrieve
 * system is unlocked and raises both events. A change in soul stones raises CanRetrieveEvent
 * again, because what the player can afford depends on it. Days are addressed by their index in
 * the current list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 资源找回：找回之前几天错过的体力兑换次数(HealthData.HealthTimes)和经验(HealthData.Exp)，花费魂石。
/// 每天的记录只来自服务器(开始游戏、跨天和每次找回后下发)，找回由服务器完成。
/// 体力每次得到兑换设置的 AddEnergy，花费兑换配置表中已找回次数的下一行的 AddEnergyNeedSoul；
/// 经验按找回方式找回一定比例(RetrieveExpPercent)，每 100 经验花费 RetrieveExpCost 魂石。有可找回的天时系统开启。
/// </summary>
public class RetrieveMgr : GameSystem
{
    public enum RetrieveType
    {
        Health = 0,
        Exp = 1,
    }

    public enum RetrieveExpMode
    {
        Cheap = 0,
        Expensive = 1,
    }

    public enum RetrieveResult
    {
        Success,
        NothingToRetrieve,
        NotEnoughItemToRetrieveHealth,
        NotEnoughItemToRetrieveExp,
    }

    /// <summary>
    /// Parsed with the invariant culture; the same day string is sent back in a recovery request.
    /// </summary>
    public const string DATE_FORMAT = "yyyy-MM-dd"; // HealthData.Time

    public event Callback InitRetrieveInfoEvent;
    public event Callback CanRetrieveEvent;

    private List<HealthData> _retrieveInfo = new List<HealthData>();

    public List<HealthData> RetrieveInfo
    {
        get { return _retrieveInfo; }
    }

    /// <summary>有能找回体力的天</summary>
    public bool CanRetrieveHealthEx
    {
        get
        {
            for (int i = 0; i < _retrieveInfo.Count; i++)
            {
                if (CanRetrieveHealth(i) == RetrieveResult.Success)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>有能找回经验的天</summary>
    public bool CanRetrieveExpEx
    {
        get
        {
            for (int i = 0; i < _retrieveInfo.Count; i++)
            {
                // Only the cheaper mode is tested, so a day counts once its cheap recovery is
                // affordable.
                if (CanRetrieveExp(i, RetrieveExpMode.Cheap) == RetrieveResult.Success)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public RetrieveMgr()
    {
        // The protocol handler is attached in the constructor, while the player handler waits for
        // Init; Destroy removes both.
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResRetrieveInfoMessage += ResRetrieveInfo;
    }

    public override void Init()
    {
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            network.Protocol.OnResRetrieveInfoMessage -= ResRetrieveInfo;
        }
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // The list then stays empty until the next server message.
        _retrieveInfo.Clear();
    }

    public static ExchangeSetting GetExchangeSetting()
    {
        return Singleton<ConfigManager>.Instance.ExchangeSetting.GetConfigById(1);
    }

    /// <summary>已找回 buyTimes 次以后，下一次找回体力的配置；超出配置表时为 null</summary>
    public static ExchangeConfig GetExchangConfig(int buyTimes)
    {
        return Singleton<ConfigManager>.Instance.ExchangeConfig.FindConfigById(buyTimes + 1);
    }

    /// <summary>第 index 天的记录；没有时为空记录(没有日期)</summary>
    public HealthData GetRetrieveInfo(int index)
    {
        if (index < 0 || index >= _retrieveInfo.Count)
        {
            // An out-of-range index gets a fresh record instead of an exception, so the checks
            // below accept any index.
            return new HealthData();
        }
        return _retrieveInfo[index];
    }

    public string GetFormatDate(string time)
    {
        DateTime date;
        if (!DateTime.TryParseExact(time, DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
        {
            // Text that does not parse gives an empty string; a valid date keeps only month and
            // day.
            return string.Empty;
        }
        return date.ToString("MM-dd", CultureInfo.InvariantCulture);
    }

    public float GetExpPercentByIndex(RetrieveExpMode mode)
    {
        // The mode's value is the index into the configured percent array: Cheap 0, Expensive 1.
        return GetExchangeSetting().RetrieveExpPercent[(int)mode];
    }

    /// <summary>按该方式找回第 dataIndex 天的经验花费的魂石</summary>
    public int GetExpPriceByIndex(int dataIndex, RetrieveExpMode mode)
    {
        // Example: percent 0.5 of 1234 experience gives 617; at a cost of 10 per 100 that is 61.7,
        // rounded up to 62 soul stones.
        int exp = Mathf.FloorToInt(GetExpPercentByIndex(mode) * GetRetrieveInfo(dataIndex).Exp);
        return Mathf.CeilToInt(exp / 100f * GetExchangeSetting().RetrieveExpCost[(int)mode]);
    }

    public RetrieveResult CanRetrieveExp(int dataIndex, RetrieveExpMode mode)
    {
        if (GetRetrieveInfo(dataIndex).Exp <= 0)
        {
            return RetrieveResult.NothingToRetrieve;
        }
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < GetExpPriceByIndex(dataIndex, mode))
        {
            return RetrieveResult.NotEnoughItemToRetrieveExp;
        }
        return RetrieveResult.Success;
    }

    public RetrieveResult CanRetrieveHealth(int dataIndex)
    {
        HealthData data = GetRetrieveInfo(dataIndex);
        // The price grows with how often this day was already recovered: BuyTimes 2 uses config
        // row 3, and a missing row means nothing is left.
        ExchangeConfig config = GetExchangConfig(data.BuyTimes);
        if (data.HealthTimes <= 0 || config == null)
        {
            return RetrieveResult.NothingToRetrieve;
        }
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < config.AddEnergyNeedSoul)
        {
            return RetrieveResult.NotEnoughItemToRetrieveHealth;
        }
        return RetrieveResult.Success;
    }

    /// <summary>请求找回第 dataIndex 天的体力(一次)或经验(按 mode)</summary>
    public RetrieveResult ReqBuyHealth(RetrieveType type, int dataIndex, RetrieveExpMode mode)
    {
        // The mode only matters to the experience check, but it is sent in both cases.
        RetrieveResult result = type == RetrieveType.Health ? CanRetrieveHealth(dataIndex) : CanRetrieveExp(dataIndex, mode);
        if (result != RetrieveResult.Success)
        {
            return result;
        }

        ReqRetrieveMessage msg = new ReqRetrieveMessage();
        msg.Type = (int)type;
        // Reached only after a Success check; the day's date string tells the server which day to
        // recover.
        msg.Time = _retrieveInfo[dataIndex].Time;
        msg.Mode = (int)mode;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
        return result;
    }

    private void ResRetrieveInfo(Message message)
    {
        ResRetrieveInfoMessage msg = (ResRetrieveInfoMessage)message;
        _retrieveInfo = msg.GetRetrieveInfo();
        // The system counts as unlocked exactly when at least one day is listed.
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Retrieve, _retrieveInfo.Count > 0);
        if (InitRetrieveInfoEvent != null)
        {
            InitRetrieveInfoEvent();
        }
        if (CanRetrieveEvent != null)
        {
            CanRetrieveEvent();
        }
    }

    // 魂石变化时能否找回也变了
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (type == PlayerAttributeType.Soul && CanRetrieveEvent != null)
        {
            CanRetrieveEvent();
        }
    }
}
