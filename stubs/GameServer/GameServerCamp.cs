// Stand-in for the game server's activities (camps): the open activities it lists to each player at game start
// (ResCampListMessage, ResCampExtendListMessage for the charge activities), their rewards and exchanges judged from
// what the player has done (logins, level, items, paid charges, crush score), the exchange codes it knows (each used
// once), and the crush mini-game (its map, swaps, score and score exchanges). Charges count only once the operators
// record them as paid (GameServer.Recharge): the billing stand-in answers unpaid. The rebate plan's activities (recharge welfare,
// investment, old server rebate: their days charged) and the charge days (a day's reward, the total charged) are charge
// activities too; the investment is bought for its soul (ReqInvestMessage, refused without it) and pays back once bought.
using System;
using System.Collections.Generic;

public partial class GameServerState
{
    public const int CrushSize = 7;        // the crush map is 7 x 7
    public const int CrushTypeCount = 5;   // element types 1..5
    public const int CrushStartSteps = 20;
    public const int CrushScorePerElement = 10;

    /// <summary>One activity the server runs (its own table).</summary>
    public class CampDef
    {
        public int id;
        public int type;            // CampType, or CampTypeExtend for the charge activities
        public bool isExtend;
        public string name;
        public string mainTab;
        public string subTab;
        public int mainGroup;
        public int subGroup;
        public CampSubPanelType panelType;
        public string describe;
        public int denominator;
        public int totalTimes;
        public int rewardItemId;
        public int rewardCount;
        public int needItemId;
        public int needCount;
        public int originalPrice;   // a charge sale's price before its discount (Ext3), beside its price (the need items); the investment's soul
        public string targetSystem; // the systems its links open (TextTargetSystem rows)
    }

    /// <summary>What one player has done in the activities.</summary>
    public class CampRecord
    {
        public Dictionary<int, int> rewardedTimes = new Dictionary<int, int>(); // camp id -> times taken
        public List<int> paidCharges = new List<int>();                         // amounts the operators recorded as paid
        public List<DateTime> paidDays = new List<DateTime>();                   // each payment's server day
        public List<int> crushMap = new List<int>();
        public int crushScore;
        public int crushSteps = CrushStartSteps;
        public Dictionary<int, int> crushExchanged = new Dictionary<int, int>(); // commodity id -> times
        public bool invested;                                                    // the investment bought
    }

    public static readonly List<CampDef> Camps = new List<CampDef>
    {
        new CampDef { id = 1001, type = (int)CampType.Login, name = "Login gift", mainTab = "Newcomers", subTab = "Login gift", mainGroup = 1, subGroup = 1,
            panelType = CampSubPanelType.MultipleReward, describe = "Log in 1 day", denominator = 1, totalTimes = 1, rewardItemId = (int)PlayerAttributeType.Soul, rewardCount = 50 },
        new CampDef { id = 1002, type = (int)CampType.Level, name = "Level reward", mainTab = "Newcomers", subTab = "Level reward", mainGroup = 1, subGroup = 2,
            panelType = CampSubPanelType.MultipleReward, describe = "Reach level 10", denominator = 10, totalTimes = 1, rewardItemId = (int)PlayerAttributeType.Gold, rewardCount = 500 },
        new CampDef { id = 2001, type = (int)CampType.Exchange, name = "Gold for soul", mainTab = "Exchanges", subTab = "Limited exchange", mainGroup = 2, subGroup = 1,
            panelType = CampSubPanelType.MultipleExchange, describe = "100 gold for 10 soul", denominator = 1, totalTimes = 3,
            rewardItemId = (int)PlayerAttributeType.Soul, rewardCount = 10, needItemId = (int)PlayerAttributeType.Gold, needCount = 100 },
        new CampDef { id = 3001, type = (int)CampType.Crush, name = "Crush score", mainTab = "Crush", subTab = "Score rewards", mainGroup = 3, subGroup = 1,
            panelType = CampSubPanelType.MultipleReward, describe = "Score 100", denominator = 100, totalTimes = 1, rewardItemId = (int)PlayerAttributeType.Soul, rewardCount = 20 },
        new CampDef { id = 4001, type = (int)CampType.Login, name = "Server Opening", mainTab = "Notices", subTab = "Server Opening", mainGroup = 4, subGroup = 1,
            panelType = CampSubPanelType.Announcement, describe = "Welcome to the new server!" },
        new CampDef { id = 4002, type = (int)CampType.FightReward, name = "Soul Trial", mainTab = "Notices", subTab = "Soul Trial", mainGroup = 4, subGroup = 2,
            panelType = CampSubPanelType.System, describe = "Take on the soul trial and open its chests.", targetSystem = "[{\"systemType\": " + (int)SystemType.Soultrial + "}]" },
        new CampDef { id = 5001, type = (int)CampTypeExtend.LimitCharge, isExtend = true, name = "Limited charge", mainTab = "Limited charge", subTab = "Charge 6 yuan", mainGroup = 101, subGroup = 1,
            describe = "Charge 6 yuan in all", denominator = 6, totalTimes = 1, rewardItemId = (int)PlayerAttributeType.Soul, rewardCount = 60,
            needItemId = (int)PlayerAttributeType.Gold, needCount = 100, originalPrice = 200 },
        new CampDef { id = 5101, type = (int)CampTypeExtend.RechargeDaysGold, isExtend = true, name = "Recharge gift", mainTab = "Recharge gift", subTab = "Charge once", mainGroup = 102, subGroup = 0, // the days' charge screen shows its sub groups by their index, from 0
            describe = "Charge once", denominator = 1, totalTimes = 1, rewardItemId = (int)PlayerAttributeType.Soul, rewardCount = 100 },
        new CampDef { id = 5201, type = (int)CampTypeExtend.rechargeWelfare, isExtend = true, name = "Recharge welfare", mainTab = "Recharge welfare", subTab = "Charge 1 day", mainGroup = 103, subGroup = 1,
            panelType = CampSubPanelType.rechargeWelfare, describe = "1", denominator = 1, totalTimes = 1, rewardItemId = (int)PlayerAttributeType.Soul, rewardCount = 100 },
        new CampDef { id = 5301, type = (int)CampTypeExtend.touziFanli, isExtend = true, name = "Investment rebate", mainTab = "Investment rebate", subTab = "Invest", mainGroup = 104, subGroup = 1,
            panelType = CampSubPanelType.touzifanli, describe = "1", denominator = 1, totalTimes = 1, rewardItemId = (int)PlayerAttributeType.Soul, rewardCount = 2000, originalPrice = 1000 },
        new CampDef { id = 5401, type = (int)CampTypeExtend.laofufanli, isExtend = true, name = "Old server rebate", mainTab = "Old server rebate", subTab = "Charge 1 day", mainGroup = 105, subGroup = 1,
            panelType = CampSubPanelType.laofuFanLi, describe = "1", denominator = 1, totalTimes = 1, rewardItemId = (int)PlayerAttributeType.Gold, rewardCount = 1000 },
        new CampDef { id = 5501, type = (int)CampTypeExtend.newRechargeDay, isExtend = true, name = "Charge days", mainTab = "Charge days", subTab = "Day 1", mainGroup = 106, subGroup = 1,
            describe = "Charge 1 day", denominator = 1, totalTimes = 1, rewardItemId = (int)PlayerAttributeType.Soul, rewardCount = 50 },
        new CampDef { id = 5601, type = (int)CampTypeExtend.newCountinue, isExtend = true, name = "Total charged", mainTab = "Total charged", subTab = "Total charged", mainGroup = 107, subGroup = 1,
            describe = "Charge 6 in all", denominator = 600, totalTimes = 1, rewardItemId = (int)PlayerAttributeType.Soul, rewardCount = 300 },
    };

    /// <summary>The exchange codes the server knows, and what each gives (each code works once).</summary>
    public static readonly Dictionary<string, ItemInfo> ExchangeCodes = new Dictionary<string, ItemInfo>
    {
        { "WELCOME2018", new ItemInfo { ItemId = (int)PlayerAttributeType.Soul, ItemCount = 88 } },
        { "GOLDGIFT", new ItemInfo { ItemId = (int)PlayerAttributeType.Gold, ItemCount = 888 } },
    };

    /// <summary>What the crush score buys.</summary>
    public static readonly List<PopExchangeInfo> CrushCommodities = new List<PopExchangeInfo>
    {
        CrushCommodity(1, 50, 5, 0, new List<ItemInfo> { new ItemInfo { ItemId = (int)PlayerAttributeType.Soul, ItemCount = 10 } }),
    };

    private Dictionary<long, CampRecord> _campRecords = new Dictionary<long, CampRecord>();
    private HashSet<string> _usedExchangeCodes = new HashSet<string>();

    public static PopExchangeInfo CrushCommodity(int id, int price, int count, int exchangedTimes, List<ItemInfo> items)
    {
        PopExchangeInfo info = new PopExchangeInfo();
        info.Id = id;
        info.Price = price;
        info.Conut = count;
        info.ExchangedTimes = exchangedTimes;
        info.SetItemList(items);
        return info;
    }

    /// <summary>The player's activity record (made with a fresh crush map on first use); use it under CampLock.</summary>
    public CampRecord GetCampRecord(long playerId)
    {
        CampRecord record;
        if (!_campRecords.TryGetValue(playerId, out record))
        {
            record = new CampRecord();
            record.crushMap = NewCrushMap();
            _campRecords.Add(playerId, record);
        }
        return record;
    }

    public object CampLock
    {
        get { return _lock; }
    }

    /// <summary>Marks an exchange code used; false when it was used already.</summary>
    public bool UseExchangeCode(string code)
    {
        return _usedExchangeCodes.Add(code);
    }

    public int NextCrushElement()
    {
        return _random.Next(1, CrushTypeCount + 1);
    }

    // a map with no line yet and at least one swap that makes one
    private List<int> NewCrushMap()
    {
        while (true)
        {
            List<int> map = new List<int>();
            for (int i = 0; i < CrushSize * CrushSize; i++)
            {
                int value;
                do
                {
                    value = NextCrushElement();
                    map.Add(value);
                    bool line = CrushMatches(map).Count > 0;
                    map.RemoveAt(map.Count - 1);
                    if (!line)
                        break;
                } while (true);
                map.Add(value);
            }
            if (HasCrushMove(map))
                return map;
        }
    }

    /// <summary>The indexes in lines of three or more of one type (a map shorter than full counts only its rows so far).</summary>
    public static HashSet<int> CrushMatches(List<int> map)
    {
        HashSet<int> matches = new HashSet<int>();
        for (int i = 0; i < map.Count; i++)
        {
            if (map[i] == 0)
                continue;
            int row = i / CrushSize, col = i % CrushSize;
            if (col <= CrushSize - 3 && i + 2 < map.Count && map[i + 1] == map[i] && map[i + 2] == map[i])
            {
                matches.Add(i); matches.Add(i + 1); matches.Add(i + 2);
            }
            if (row <= CrushSize - 3 && i + 2 * CrushSize < map.Count && map[i + CrushSize] == map[i] && map[i + 2 * CrushSize] == map[i])
            {
                matches.Add(i); matches.Add(i + CrushSize); matches.Add(i + 2 * CrushSize);
            }
        }
        return matches;
    }

    public static bool AreCrushNeighbors(int a, int b)
    {
        int size = CrushSize * CrushSize;
        if (a < 0 || b < 0 || a >= size || b >= size)
            return false;
        return (a / CrushSize == b / CrushSize && Math.Abs(a - b) == 1) || Math.Abs(a - b) == CrushSize;
    }

    private static bool HasCrushMove(List<int> map)
    {
        for (int i = 0; i < map.Count; i++)
        {
            foreach (int j in new[] { i + 1, i + CrushSize })
            {
                if (!AreCrushNeighbors(i, j))
                    continue;
                List<int> swapped = new List<int>(map);
                swapped[i] = map[j];
                swapped[j] = map[i];
                if (CrushMatches(swapped).Count > 0)
                    return true;
            }
        }
        return false;
    }
}

public partial class GameServerConnection
{
    private bool HandleCamp(Message message)
    {
        if (message is ReqCampRewardExtendMessage)
        {
            TakeCampReward(((ReqCampRewardExtendMessage)message).CampId);
        }
        else if (message is ReqExchangeCodeRewardMessage)
        {
            UseExchangeCode(((ReqExchangeCodeRewardMessage)message).Code);
        }
        else if (message is ReqSwapMessage)
        {
            Swap(((ReqSwapMessage)message).GetIndexList());
        }
        else if (message is ReqPopExchangeMessage)
        {
            ExchangeCrushScore(((ReqPopExchangeMessage)message).CommodityId);
        }
        else if (message is ReqInvestMessage)
        {
            Invest();
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>The activities, their states and the crush game as the player gets them at game start.</summary>
    private void SendCamps()
    {
        ResCampListMessage list = new ResCampListMessage();
        ResCampExtendListMessage extendList = new ResCampExtendListMessage();
        ResPopInfoMessage popInfo = new ResPopInfoMessage();
        ResPopExchangeInfoListMessage exchangeList;
        lock (_state.CampLock)
        {
            GameServerState.CampRecord record = _state.GetCampRecord(_player.playerId);
            foreach (GameServerState.CampDef def in GameServerState.Camps)
            {
                if (def.isExtend)
                    extendList.GetCampList().Add(ToCampExtendInfo(def, record));
                else
                    list.GetCampList().Add(ToCampInfo(def, record));
            }
            popInfo.StepNum = record.crushSteps;
            popInfo.Score = record.crushScore;
            popInfo.SetMapInfo(new List<int>(record.crushMap));
            exchangeList = CrushExchangeList();
        }
        Send(list);
        Send(extendList);
        Send(popInfo);
        Send(exchangeList);
    }

    // the player's progress towards an activity
    private int CampNumerator(GameServerState.CampDef def, GameServerState.CampRecord record)
    {
        if (def.isExtend && (def.type == (int)CampTypeExtend.newCountinue || def.type == (int)CampTypeExtend.RechargeDaysGold))
            return Sum(record.paidCharges); // the total charged (1/100 yuan: the days' charge screen shows it as silver)
        if (def.isExtend && def.type == (int)CampTypeExtend.touziFanli)
            return record.invested ? 1 : 0;
        if (def.isExtend && def.type != (int)CampTypeExtend.LimitCharge)
            return DaysCharged(record); // the days charged
        switch (def.type)
        {
            case (int)CampType.Login: return 1; // logged in today
            case (int)CampType.Level: return _player.level;
            case (int)CampType.Crush: return record.crushScore;
            case (int)CampTypeExtend.LimitCharge: return Sum(record.paidCharges);
            default: return 0;
        }
    }

    private static bool IsRechargeDaysGold(GameServerState.CampDef def)
    {
        return def.isExtend && def.type == (int)CampTypeExtend.RechargeDaysGold;
    }

    // the distinct server days a payment was made on
    private static int DaysCharged(GameServerState.CampRecord record)
    {
        return new HashSet<DateTime>(record.paidDays).Count;
    }

    private static int Sum(List<int> values)
    {
        int sum = 0;
        values.ForEach(value => sum += value);
        return sum;
    }

    private CampRewardState CampState(GameServerState.CampDef def, GameServerState.CampRecord record)
    {
        int taken;
        record.rewardedTimes.TryGetValue(def.id, out taken);
        if (taken >= def.totalTimes)
            return CampRewardState.Rewarded;
        if (def.needItemId != 0 && AttributeOf((PlayerAttributeType)def.needItemId) < def.needCount)
            return CampRewardState.NotReach;
        if (def.needItemId != 0 && !def.isExtend)
            return CampRewardState.Reached; // an exchange asks only its need items; a charge sale its charge as well
        return (IsRechargeDaysGold(def) ? DaysCharged(record) : CampNumerator(def, record)) >= def.denominator ? CampRewardState.Reached : CampRewardState.NotReach; // the days' charge: its days
    }

    private CampInfo ToCampInfo(GameServerState.CampDef def, GameServerState.CampRecord record)
    {
        int taken;
        record.rewardedTimes.TryGetValue(def.id, out taken);
        CampInfo info = new CampInfo();
        info.Id = def.id;
        info.Type = def.type;
        info.Name = def.name;
        info.TabImg = string.Empty;
        info.MainTab = def.mainTab;
        info.SubTab = def.subTab;
        info.MainGroup = def.mainGroup;
        info.SubGroup = def.subGroup;
        info.SubPanelType = (int)def.panelType;
        info.Describe = def.describe;
        info.Numerator = CampNumerator(def, record);
        info.Denominator = def.denominator;
        info.RewardState = (int)CampState(def, record);
        info.RewardedTimes = taken;
        info.LeftRewardTimes = def.totalTimes - taken;
        info.TotalRewardTimes = def.totalTimes;
        info.StartTime = (int)(_state.OpenTime / 1000); // each activity runs a week from the servers' opening
        info.OverTime = info.StartTime + 7 * 24 * 3600;
        info.Condition = string.Empty;
        info.TargetSystem = def.targetSystem ?? string.Empty;
        info.SystenParam = "[]";
        CampRewardInfo reward = new CampRewardInfo();
        reward.Describe = def.describe;
        reward.GetRewardItem().Add(new ItemInfo { ItemId = def.rewardItemId, ItemCount = def.rewardCount });
        if (def.needItemId != 0)
            reward.GetNeedItem().Add(new ItemInfo { ItemId = def.needItemId, ItemCount = def.needCount });
        info.GetRewardInfo().Add(reward);
        return info;
    }

    private CampExtendInfo ToCampExtendInfo(GameServerState.CampDef def, GameServerState.CampRecord record)
    {
        CampExtendInfo info = new CampExtendInfo();
        info.CampInfo = ToCampInfo(def, record);
        info.LeftTime = info.CampInfo.OverTime - (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        info.Ext1 = IsRechargeDaysGold(def) ? DaysCharged(record).ToString() : string.Empty; // the days' charge: the days charged, against its rows' days
        info.Ext2 = "0";
        info.Ext3 = def.originalPrice.ToString();
        info.Ext4 = "0";
        if (def.panelType == CampSubPanelType.rechargeWelfare || def.panelType == CampSubPanelType.touzifanli || def.panelType == CampSubPanelType.laofuFanLi)
        {
            info.Ext1 = "0"; // the rebates' fight power: none asked
            info.Ext2 = DaysCharged(record).ToString(); // their days charged
        }
        else if (def.type == (int)CampTypeExtend.newRechargeDay)
        {
            info.CampInfo.Condition = def.subGroup.ToString(); // its day
        }
        return info;
    }

    // the investment bought for its soul (refused without it, or bought already): its activities pay back from then on
    private void Invest()
    {
        ResInvestResultMessage result = new ResInvestResultMessage();
        lock (_state.CampLock)
        {
            GameServerState.CampRecord record = _state.GetCampRecord(_player.playerId);
            List<GameServerState.CampDef> plan = GameServerState.Camps.FindAll(camp => camp.type == (int)CampTypeExtend.touziFanli);
            int price = plan[0].originalPrice;
            result.Result = record.invested || _player.soul < price ? 1 : 0;
            if (result.Result == 0)
            {
                record.invested = true;
                ChangeAttribute(PlayerAttributeType.Soul, _player.soul - price);
                plan.ForEach(def => SendCampChange(def, record));
            }
        }
        Console.WriteLine("[GameServer] {0} invests: {1}", _player.name, result.Result);
        Send(result);
    }

    /// <summary>Tells the client an activity's new state.</summary>
    private void SendCampChange(GameServerState.CampDef def, GameServerState.CampRecord record)
    {
        if (def.isExtend)
        {
            ResCampExtendInfoChangeMessage change = new ResCampExtendInfoChangeMessage();
            change.CampInfo = ToCampExtendInfo(def, record);
            Send(change);
        }
        else
        {
            ResCampInfoChangeMessage change = new ResCampInfoChangeMessage();
            change.CampInfo = ToCampInfo(def, record);
            Send(change);
        }
    }

    /// <summary>The operators recorded a paid charge: the charge activities it reaches change.</summary>
    public void OnPaidCharge()
    {
        lock (_state.CampLock)
        {
            GameServerState.CampRecord record = _state.GetCampRecord(_player.playerId);
            foreach (GameServerState.CampDef def in GameServerState.Camps)
            {
                if (def.isExtend)
                    SendCampChange(def, record);
            }
        }
    }

    // result 0: taken; 1: no such activity; 2: not reached (or its need items lacking); 3: taken all its times
    private void TakeCampReward(int campId)
    {
        ResCampRewardResultMessage result = new ResCampRewardResultMessage();
        result.CampId = campId;
        lock (_state.CampLock)
        {
            GameServerState.CampRecord record = _state.GetCampRecord(_player.playerId);
            GameServerState.CampDef def = GameServerState.Camps.Find(camp => camp.id == campId);
            CampRewardState state = def == null ? CampRewardState.NotReach : CampState(def, record);
            result.Result = def == null ? 1 : state == CampRewardState.Rewarded ? 3 : state != CampRewardState.Reached ? 2 : 0;
            if (result.Result == 0)
            {
                int taken;
                record.rewardedTimes.TryGetValue(def.id, out taken);
                record.rewardedTimes[def.id] = taken + 1;
                if (def.needItemId != 0)
                    ChangeAttribute((PlayerAttributeType)def.needItemId, AttributeOf((PlayerAttributeType)def.needItemId) - def.needCount);
                ItemInfo item = new ItemInfo { ItemId = def.rewardItemId, ItemCount = def.rewardCount };
                GiveItem(item);
                SendCampChange(def, record);
                SendReward(def.isExtend ? SystemType.ChargeActivity : SystemType.Camp, item);
            }
        }
        Console.WriteLine("[GameServer] {0} takes activity {1}: {2}", _player.name, campId, result.Result);
        Send(result);
    }

    // result as ActivityCDKeyPanel reads it: 0 success, 1 no such code, 4 used up
    private void UseExchangeCode(string code)
    {
        ResExchangeCodeRewardMessage result = new ResExchangeCodeRewardMessage();
        lock (_state.CampLock)
        {
            ItemInfo item;
            if (code == null || !GameServerState.ExchangeCodes.TryGetValue(code, out item))
            {
                result.Result = 1;
            }
            else if (!_state.UseExchangeCode(code))
            {
                result.Result = 4;
            }
            else
            {
                _state.PutMail(_player.playerId, "Exchange code", "GM", code, new List<ItemInfo> { item }); // the reward comes by mail
                SendMailbox();
            }
        }
        Send(result);
    }

    // CrushMgr.SwapeResult: 0 Success, 1 StepLess, 2 Faild (no line: the swap is undone), 3 OtherErr
    private void Swap(List<int> indexList)
    {
        ResSwapResultMessage result = new ResSwapResultMessage();
        lock (_state.CampLock)
        {
            GameServerState.CampRecord record = _state.GetCampRecord(_player.playerId);
            List<int> map = record.crushMap;
            if (indexList.Count != 2 || !GameServerState.AreCrushNeighbors(indexList[0], indexList[1]))
            {
                result.Result = 3;
            }
            else if (record.crushSteps <= 0)
            {
                result.Result = 1;
            }
            else
            {
                int a = indexList[0], b = indexList[1];
                int temp = map[a];
                map[a] = map[b];
                map[b] = temp;
                HashSet<int> matches = GameServerState.CrushMatches(map);
                if (matches.Count == 0)
                {
                    map[b] = map[a];
                    map[a] = temp;
                    result.Result = 2;
                }
                else
                {
                    record.crushSteps--;
                    List<PopStepInfo> steps = new List<PopStepInfo>();
                    while (matches.Count > 0)
                    {
                        steps.Add(ClearCrushLines(map, matches));
                        record.crushScore += steps[steps.Count - 1].AddScore;
                        matches = GameServerState.CrushMatches(map);
                    }
                    result.SetClearStepList(steps);
                    SendCampChange(GameServerState.Camps.Find(camp => camp.type == (int)CampType.Crush), record);
                }
            }
            result.StepNum = record.crushSteps;
            result.Score = record.crushScore;
            result.SetMapInfo(new List<int>(map));
        }
        Send(result);
    }

    // clears the lines, lets the columns fall and fills the top with new elements
    private PopStepInfo ClearCrushLines(List<int> map, HashSet<int> matches)
    {
        PopStepInfo step = new PopStepInfo();
        List<int> cleared = new List<int>(matches);
        cleared.Sort();
        step.SetClearElementIndexList(cleared);
        step.AddScore = cleared.Count * GameServerState.CrushScorePerElement;
        foreach (int index in cleared)
            map[index] = 0;
        int size = GameServerState.CrushSize;
        List<PopElementInfo> generated = new List<PopElementInfo>();
        for (int col = 0; col < size; col++)
        {
            int write = size - 1;
            for (int row = size - 1; row >= 0; row--)
            {
                int value = map[row * size + col];
                if (value == 0)
                    continue;
                map[row * size + col] = 0;
                map[write * size + col] = value;
                write--;
            }
            for (; write >= 0; write--)
            {
                PopElementInfo element = new PopElementInfo();
                element.Index = write * size + col;
                element.Value = _state.NextCrushElement();
                map[element.Index] = element.Value;
                generated.Add(element);
            }
        }
        step.SetGeneratedElementList(generated);
        return step;
    }

    // CrushMgr.ExChangeResult: 0 Success, 2 IdError, 3 SourceLess, 4 CountMax
    private void ExchangeCrushScore(int commodityId)
    {
        ResPopExchangeMessage result = new ResPopExchangeMessage();
        lock (_state.CampLock)
        {
            GameServerState.CampRecord record = _state.GetCampRecord(_player.playerId);
            PopExchangeInfo commodity = GameServerState.CrushCommodities.Find(info => info.Id == commodityId);
            int times = 0;
            if (commodity != null)
                record.crushExchanged.TryGetValue(commodityId, out times);
            result.Result = commodity == null ? 2 : times >= commodity.Conut ? 4 : record.crushScore < commodity.Price ? 3 : 0;
            if (result.Result == 0)
            {
                record.crushExchanged[commodityId] = times + 1;
                record.crushScore -= commodity.Price;
                commodity.GetItemList().ForEach(GiveItem);
                ResPopInfoMessage popInfo = new ResPopInfoMessage();
                popInfo.StepNum = record.crushSteps;
                popInfo.Score = record.crushScore;
                popInfo.SetMapInfo(new List<int>(record.crushMap));
                Send(popInfo);
                Send(CrushExchangeList());
                ResRewardResultMessage reward = new ResRewardResultMessage();
                reward.SystemType = (int)SystemType.Crush;
                reward.SetRewardInfo(commodity.GetItemList());
                Send(reward);
            }
        }
        Send(result);
    }

    private ResPopExchangeInfoListMessage CrushExchangeList()
    {
        GameServerState.CampRecord record = _state.GetCampRecord(_player.playerId);
        List<PopExchangeInfo> list = new List<PopExchangeInfo>();
        foreach (PopExchangeInfo commodity in GameServerState.CrushCommodities)
        {
            int times;
            record.crushExchanged.TryGetValue(commodity.Id, out times);
            list.Add(GameServerState.CrushCommodity(commodity.Id, commodity.Price, commodity.Conut, times, commodity.GetItemList()));
        }
        ResPopExchangeInfoListMessage message = new ResPopExchangeInfoListMessage();
        message.SetExchangeInfoList(list);
        return message;
    }

    private void SendReward(SystemType systemType, ItemInfo item)
    {
        ResRewardResultMessage reward = new ResRewardResultMessage();
        reward.SystemType = (int)systemType;
        reward.SetRewardInfo(new List<ItemInfo> { item });
        Send(reward);
    }

    // the rewards are the player's currencies (item ids below 10 are attributes)
    private void GiveItem(ItemInfo item)
    {
        PlayerAttributeType type = (PlayerAttributeType)item.ItemId;
        ChangeAttribute(type, AttributeOf(type) + item.ItemCount);
    }

    private int AttributeOf(PlayerAttributeType type)
    {
        switch (type)
        {
            case PlayerAttributeType.Gold: return _player.gold;
            case PlayerAttributeType.Soul: return _player.soul;
            case PlayerAttributeType.Exp: return _player.exp;
            default: return 0;
        }
    }
}
