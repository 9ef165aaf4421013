// Stand-in for the game server's lottery: each player's draw counts, free draws and their cool-downs, first-draw
// marks and the special reward; the operators' ten-draw discounts. A draw takes its cost (the lottery setting's,
// a ten-draw's at the discount) unless it is free, then draws characters from the setting's pools with the
// server's random and gives their soul pieces (the lottery character table's count): gold draws from the copper
// pool (each tenth from the silver one), soul draws from the silver pool (each tenth from the gold one), the box
// from the gold pool, its first draw the special character. Free gold draws: CopperBoxFreeTimes a day,
// CopperBoxInterval seconds apart; a free soul draw every SilverBoxInterval seconds.
using System;
using System.Collections.Generic;

public class GameServerLottery
{
    public int goldCount;
    public int soulCount;
    public int goldFreeUsed;          // free gold draws taken on goldFreeDay
    public DateTime goldFreeDay;
    public DateTime nextGoldFree;     // on the stand-in's clock (GameServerState.Now)
    public DateTime nextSoulFree;
    public bool soulFirst = true;
    public bool soulTenFirst = true;
    public bool specialReward = true;
}

public partial class GameServerState
{
    private Dictionary<long, GameServerLottery> _lotteries = new Dictionary<long, GameServerLottery>(); // by player id
    private int _goldTenDiscount = 10000; // ten-thousandths
    private int _soulTenDiscount = 10000;

    /// <summary>Sets the ten-draw discount (ten-thousandths) of TenGold or TenSoul and tells the players online.</summary>
    public void SetLotteryTenDiscount(LotteryType type, int discount)
    {
        List<GameServerConnection> online;
        lock (_lock)
        {
            if (type == LotteryType.TenGold)
            {
                _goldTenDiscount = discount;
            }
            else
            {
                _soulTenDiscount = discount;
            }
            online = new List<GameServerConnection>(_online.Values);
        }
        foreach (GameServerConnection connection in online)
        {
            connection.SendLotteryInfo();
        }
    }

    /// <summary>The player's lottery as the client sees it now.</summary>
    public LotteryInfo GetLotteryInfo(long playerId)
    {
        lock (_lock)
        {
            GameServerLottery lottery = Lottery(playerId);
            LotterySetting setting = _config.lotterySettings.FindConfigById(1);
            DateTime now = Now;
            LotteryInfo info = new LotteryInfo();
            info.ALotteryCount = lottery.goldCount;
            info.BLotteryCount = lottery.soulCount;
            info.GoldFreeCount = setting.CopperBoxFreeTimes - (lottery.goldFreeDay == now.Date ? lottery.goldFreeUsed : 0);
            info.GoldFreeTime = info.GoldFreeCount > 0 ? SecondsTo(lottery.nextGoldFree, now) : 0;
            info.SoulFreeTime = SecondsTo(lottery.nextSoulFree, now);
            info.BFirstTime = (byte)(lottery.soulFirst ? 1 : 0);
            info.SilverTenFirst = (byte)(lottery.soulTenFirst ? 1 : 0);
            info.GoldSpecialReward = (byte)(lottery.specialReward ? 1 : 0);
            info.GoldTenDiscount = _goldTenDiscount;
            info.SoulTenDiscount = _soulTenDiscount;
            return info;
        }
    }

    /// <summary>The draw's cost in gold (isGold) or soul: 0 when free; takes the free draw when it is.</summary>
    public int TakeLotteryFreeDraw(long playerId, LotteryType type, out bool isGold)
    {
        lock (_lock)
        {
            GameServerLottery lottery = Lottery(playerId);
            LotterySetting setting = _config.lotterySettings.FindConfigById(1);
            DateTime now = Now;
            isGold = type == LotteryType.Gold || type == LotteryType.TenGold;
            switch (type)
            {
                case LotteryType.Gold:
                    if (lottery.goldFreeDay != now.Date)
                    {
                        lottery.goldFreeDay = now.Date;
                        lottery.goldFreeUsed = 0;
                    }
                    if (lottery.goldFreeUsed < setting.CopperBoxFreeTimes && now >= lottery.nextGoldFree)
                    {
                        lottery.goldFreeUsed++;
                        lottery.nextGoldFree = now.AddSeconds(setting.CopperBoxInterval);
                        return 0;
                    }
                    return setting.CopperBoxMoneyCost;
                case LotteryType.TenGold:
                    return LotteryMgr.GetDiscountCost(setting.CopperBoxTenTimesCost, _goldTenDiscount);
                case LotteryType.Soul:
                    if (now >= lottery.nextSoulFree)
                    {
                        lottery.nextSoulFree = now.AddSeconds(setting.SilverBoxInterval);
                        return 0;
                    }
                    return setting.SilverBoxSoulCost;
                case LotteryType.TenSoul:
                    return LotteryMgr.GetDiscountCost(setting.SilverBoxTenTimesCost, _soulTenDiscount);
                default:
                    return setting.GoldBoxSoulCost;
            }
        }
    }

    /// <summary>Draws the characters of a paid (or free) draw and counts it: their soul pieces.</summary>
    public List<LotteryRewardItem> DrawLottery(long playerId, LotteryType type)
    {
        lock (_lock)
        {
            GameServerLottery lottery = Lottery(playerId);
            LotterySetting setting = _config.lotterySettings.FindConfigById(1);
            List<LotteryRewardItem> rewards = new List<LotteryRewardItem>();
            int times = type == LotteryType.TenGold || type == LotteryType.TenSoul ? 10 : 1;
            for (int i = 0; i < times; i++)
            {
                int characterId;
                if (type == LotteryType.Gold || type == LotteryType.TenGold)
                {
                    lottery.goldCount++;
                    characterId = Draw(lottery.goldCount % 10 == 0 ? setting.SilverBoxCharacterList : setting.CopperBoxCharacterList);
                }
                else if (type == LotteryType.Soul || type == LotteryType.TenSoul)
                {
                    lottery.soulCount++;
                    characterId = Draw(lottery.soulCount % 10 == 0 ? setting.GoldBoxCharacterList : setting.SilverBoxCharacterList);
                }
                else if (lottery.specialReward)
                {
                    lottery.specialReward = false;
                    characterId = setting.GoldBoxSpecialCharacter;
                }
                else
                {
                    characterId = Draw(setting.GoldBoxCharacterList);
                }
                LotteryCharacterConfig pieces = _config.lotteryCharacterConfigs.FindConfigById(characterId);
                LotteryRewardItem reward = new LotteryRewardItem();
                reward.ItemId = pieces.Item;
                reward.ItemCount = pieces.Ordinary;
                rewards.Add(reward);
            }
            if (type == LotteryType.Soul)
            {
                lottery.soulFirst = false;
            }
            else if (type == LotteryType.TenSoul)
            {
                lottery.soulTenFirst = false;
            }
            return rewards;
        }
    }

    private int Draw(int[] pool)
    {
        return pool[_random.Next(pool.Length)];
    }

    private GameServerLottery Lottery(long playerId)
    {
        GameServerLottery lottery;
        if (!_lotteries.TryGetValue(playerId, out lottery))
        {
            lottery = new GameServerLottery();
            _lotteries.Add(playerId, lottery);
        }
        return lottery;
    }

    private static int SecondsTo(DateTime time, DateTime now)
    {
        return time > now ? (int)Math.Ceiling((time - now).TotalSeconds) : 0;
    }
}

public partial class GameServerConnection
{
    private bool HandleLottery(Message message)
    {
        if (!(message is ReqStartLotteryMessage))
        {
            return false;
        }
        StartLottery((LotteryType)((ReqStartLotteryMessage)message).Type);
        return true;
    }

    // the cost (in the currency of the draw), the items, then what the lottery looks like now, then what was drawn
    private void StartLottery(LotteryType type)
    {
        bool isGold;
        int cost = _state.TakeLotteryFreeDraw(_player.playerId, type, out isGold);
        int money = isGold ? _player.gold : _player.soul;
        if (money < cost)
        {
            Console.WriteLine("[GameServer] {0} can't pay {1} for a {2} draw", _player.name, cost, type);
            return;
        }
        if (cost > 0)
        {
            ChangeAttribute(isGold ? PlayerAttributeType.Gold : PlayerAttributeType.Soul, money - cost);
        }

        List<LotteryRewardItem> rewards = _state.DrawLottery(_player.playerId, type);
        List<ItemInfo> items = new List<ItemInfo>();
        foreach (LotteryRewardItem reward in rewards)
        {
            items.Add(GameServerState.NewItemInfo(reward.ItemId, reward.ItemCount));
        }
        GiveItems(items);
        SendLotteryInfo();
        ResLotteryRewardMessage reply = new ResLotteryRewardMessage();
        reply.Type = (int)type;
        reply.SetRewardItems(rewards);
        Send(reply);
    }

    public void SendLotteryInfo()
    {
        ResLotteryInfoMessage info = new ResLotteryInfoMessage();
        info.LotteryInfo = _state.GetLotteryInfo(_player.playerId);
        Send(info);
    }
}
