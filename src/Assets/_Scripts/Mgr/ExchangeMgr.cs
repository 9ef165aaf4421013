/*
 * Checks on the client whether the player may trade soul stones for gold or stamina, then sends
 * the request; the server does the exchange itself. The day's used and total counts come only from
 * the last ExchangeInfo the server pushed. The cost and yield of the next exchange come from the
 * config row numbered used count plus one, so a missing row means the daily limit is reached.
 * Results arrive later in OnResExchange and are passed on as an event.
 */
using UnityEngine;

/// <summary>
/// 兑换：用魂石兑换金币(ExchangeGold)或体力(ExchangePower)。
/// 兑换由服务器完成(扣魂石、加金币或体力、记次数)。当天已兑换和可兑换的次数只来自服务器(ExchangeInfo，开始游戏前、兑换后和新的一天)；
/// 每一次兑换的花费和所得来自兑换配置表(第 N 次兑换一行)，开启兑换需要的玩家等级来自兑换设置表。
/// 兑换的结果(得到的数量、暴击倍数)由 OnExchangeResNoticeEvent 发出。登录时清空。
/// </summary>
public class ExchangeMgr : GameSystem
{
    private ExchangeInfo _exchangeInfo = new ExchangeInfo();

    public event Callback OnExchangeInfoChange;
    public event Callback<ExchangeType, int, int> OnExchangeResNoticeEvent; // 兑换结果(类型, 得到的数量, 暴击倍数)

    /// <summary>服务器记录的当天体力兑换次数</summary>
    public ExchangeInfo ExchangeInfo
    {
        get { return _exchangeInfo; }
    }

    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResExchangeInfoMessage += OnResExchangeInfo;
        protocol.OnResExchangeMessage += OnResExchange;
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResExchangeInfoMessage -= OnResExchangeInfo;
            net.Protocol.OnResExchangeMessage -= OnResExchange;
        }
    }

    private void OnResExchangeInfo(Message message)
    {
        // The whole info object is replaced, not merged, and listeners are told to refresh.
        _exchangeInfo = ((ResExchangeInfoMessage)message).ExchangeInfo;
        if (OnExchangeInfoChange != null)
        {
            OnExchangeInfoChange();
        }
    }

    private void OnResExchange(Message message)
    {
        ResExchangeMessage msg = (ResExchangeMessage)message;
        if (OnExchangeResNoticeEvent != null)
        {
            OnExchangeResNoticeEvent((ExchangeType)msg.Type, msg.Count, msg.Ratio);
        }
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // Only a fresh login resets the counts, and they stay empty until the server sends new
        // ones; any other login keeps them.
        _exchangeInfo = new ExchangeInfo();
        if (OnExchangeInfoChange != null)
        {
            OnExchangeInfoChange();
        }
    }

    /// <summary>玩家等级是否达到开启兑换的等级</summary>
    public static bool IsMeetRequiredLevel()
    {
        ExchangeSetting setting = Singleton<ConfigManager>.Instance.ExchangeSetting.FindConfigById(1);
        if (setting == null)
        {
            return false;
        }
        return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel >= setting.NeedPlayerLevel;
    }

    /// <summary>当天的兑换次数是否已到配置表的最大次数(没有下一次兑换的配置)</summary>
    public static bool IsExceedMaxExchangeCount(ExchangeType type)
    {
        // Static, but it reads the counts held by the GameManager's exchange instance.
        return Singleton<GameManager>.Instance.Exchange.GetNextExchangeConfig(type) == null;
    }

    /// <summary>当天还能兑换的次数</summary>
    public int GetLeftExchangeTimes(ExchangeType type)
    {
        // Example: total 5 with 2 used gives 3; if used ever exceeds total, the result stays at 0.
        return Mathf.Max(0, GetTotalTimes(type) - GetExchangedTimes(type));
    }

    /// <summary>下一次兑换得到的金币或体力</summary>
    public int GetExchangeNum(ExchangeType type)
    {
        ExchangeConfig config = GetNextExchangeConfig(type);
        if (config == null)
        {
            return 0;
        }
        return type == ExchangeType.ExchangeGold ? config.Gold : config.Health;
    }

    /// <summary>下一次兑换花费的魂石</summary>
    public int GetExchangeNeedSoul(ExchangeType type)
    {
        ExchangeConfig config = GetNextExchangeConfig(type);
        if (config == null)
        {
            return 0;
        }
        return type == ExchangeType.ExchangeGold ? config.GoldNeedSoul : config.AddEnergyNeedSoul;
    }

    /// <summary>请求兑换</summary>
    public ExchangeStatus ReqExchangeMsg(ExchangeType type)
    {
        if (!IsMeetRequiredLevel())
        {
            return ExchangeStatus.LevelNotRequire;
        }

        // Both the server's daily total and a config row for the next exchange must allow it.
        if (GetLeftExchangeTimes(type) <= 0 || GetNextExchangeConfig(type) == null)
        {
            return ExchangeStatus.TimesNotEnough;
        }

        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < GetExchangeNeedSoul(type))
        {
            return ExchangeStatus.SoulNotEnough;
        }

        // Success only means the request was sent; the local counts are not changed here.
        ReqExchangeMessage req = new ReqExchangeMessage();
        req.Type = (int)type;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return ExchangeStatus.Success;
    }

    private ExchangeConfig GetNextExchangeConfig(ExchangeType type)
    {
        // Example: with 2 gold exchanges used today this looks up row 3; with no row 3 the next
        // exchange has no cost or yield.
        return Singleton<ConfigManager>.Instance.ExchangeConfig.FindConfigById(GetExchangedTimes(type) + 1);
    }

    private int GetExchangedTimes(ExchangeType type)
    {
        // Any type other than ExchangePower counts as gold.
        return type == ExchangeType.ExchangePower ? _exchangeInfo.HealthTimes : _exchangeInfo.GoldTimes;
    }

    private int GetTotalTimes(ExchangeType type)
    {
        return type == ExchangeType.ExchangePower ? _exchangeInfo.HealthTotalTimes : _exchangeInfo.GoldTotalTimes;
    }
}
