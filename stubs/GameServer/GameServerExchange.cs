// Stand-in for the game server's exchange: soul for gold or for energy, as many times a day (the stand-in's day) as
// the exchange table (ExchangeConfig) has rows; the Nth exchange of the day costs and gives what the Nth row says, from
// the player level the exchange setting needs. A refused exchange changes nothing; the client hears of the times left
// before game start, after each exchange and on a new day.
using System;
using System.Collections.Generic;

public class GameServerExchanges
{
    public DateTime day; // the stand-in's day these times count in
    public int goldTimes;
    public int healthTimes;
}

public partial class GameServerState
{
    private Dictionary<long, GameServerExchanges> _exchanges = new Dictionary<long, GameServerExchanges>(); // by player id

    /// <summary>The player's exchanges today (counted anew on a new day).</summary>
    public GameServerExchanges GetExchanges(long playerId)
    {
        lock (_lock)
        {
            GameServerExchanges exchanges;
            if (!_exchanges.TryGetValue(playerId, out exchanges))
            {
                exchanges = new GameServerExchanges();
                _exchanges.Add(playerId, exchanges);
            }
            if (exchanges.day != Now.Date)
            {
                exchanges.day = Now.Date;
                exchanges.goldTimes = exchanges.healthTimes = 0;
            }
            return exchanges;
        }
    }
}

public partial class GameServerConnection
{
    private bool HandleExchange(Message message)
    {
        if (!(message is ReqExchangeMessage))
        {
            return false;
        }
        ExchangeType type = (ExchangeType)((ReqExchangeMessage)message).Type;
        GameServerExchanges exchanges = _state.GetExchanges(_player.playerId);
        bool isGold = type == ExchangeType.ExchangeGold;
        ExchangeConfig config = _state.Config.exchangeConfig.FindConfigById((isGold ? exchanges.goldTimes : exchanges.healthTimes) + 1);
        bool levelMet = _player.level >= _state.Config.exchangeSettings.GetConfigById(1).NeedPlayerLevel;
        if (config == null || !levelMet || !PayCurrency(CurrencyType.Soul, isGold ? config.GoldNeedSoul : config.AddEnergyNeedSoul))
        {
            Console.WriteLine("[GameServer] {0} can't exchange {1}", _player.name, type);
        }
        else
        {
            int count = isGold ? config.Gold : config.Health;
            if (isGold)
            {
                exchanges.goldTimes++;
                ChangeAttribute(PlayerAttributeType.Gold, _player.gold + count);
            }
            else
            {
                exchanges.healthTimes++;
                ChangeAttribute(PlayerAttributeType.Health, _player.health + count);
            }
            ResExchangeMessage reply = new ResExchangeMessage();
            reply.Type = (int)type;
            reply.Count = count;
            reply.Ratio = 1;
            Send(reply);
        }
        SendExchangeInfo();
        return true;
    }

    private void SendExchangeInfo()
    {
        GameServerExchanges exchanges = _state.GetExchanges(_player.playerId);
        ExchangeInfo info = new ExchangeInfo();
        info.GoldTimes = exchanges.goldTimes;
        info.HealthTimes = exchanges.healthTimes;
        info.GoldTotalTimes = info.HealthTotalTimes = _state.Config.exchangeConfig.ConfigList.Count;
        ResExchangeInfoMessage message = new ResExchangeInfoMessage();
        message.ExchangeInfo = info;
        Send(message);
    }
}
