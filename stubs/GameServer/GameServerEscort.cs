// Stand-in for the game server's escort: each player's escort record of the day (transports and robberies used, by the
// stand-in's clock; the characters that escorted today; the star of his next cart) and each server's road of carts. The
// rules come from the escort setting (ThroughBoundedSetting row 1). A star refresh costs soul and draws a higher star with
// the server's random; a transport puts a cart with the chosen characters on the road, which arrives after the setting's
// time and pays its owner gold (base gold by the star's ratio, less the robbed share). A robbery (ReqEscortRobMessage) is
// refused without robberies left, against one's own cart, or against a cart gone or robbed once already; a won robbery
// pays the robber the robbed share (ResEscortRobFinishMessage). Every answer ends with the escort's new state.
using System;
using System.Collections.Generic;

public partial class GameServerState
{
    public const int EscortGoldItem = 2; // the gold's item id (the player attribute's)
    public const int EscortStarRatio = 2500; // each star above the first adds this much (of 10000) to the reward
    public const int EscortRobbedShare = 2000; // the robbed share of a cart's reward (of 10000)

    private Dictionary<long, GameServerEscort> _escorts = new Dictionary<long, GameServerEscort>(); // by player id
    private Dictionary<int, List<GameServerCart>> _carts = new Dictionary<int, List<GameServerCart>>(); // by server id: the carts on the road

    public EscortBoundedSetting EscortSetting
    {
        get { return _config.throughBoundedSetting.GetConfigById(1); }
    }

    /// <summary>The player's escort record of today.</summary>
    public GameServerEscort GetEscort(GameServerPlayer player)
    {
        lock (_lock)
        {
            GameServerEscort escort;
            if (!_escorts.TryGetValue(player.playerId, out escort))
            {
                escort = new GameServerEscort();
                _escorts.Add(player.playerId, escort);
            }
            if (escort.day != Now.Date)
            {
                escort.day = Now.Date;
                escort.usedEscorts = 0;
                escort.usedRobs = 0;
                escort.usedCharacters.Clear();
            }
            return escort;
        }
    }

    /// <summary>The carts on the server's road; those that arrived leave it and pay their owners.</summary>
    public List<GameServerCart> GetCarts(int serverId)
    {
        List<GameServerCart> arrived = new List<GameServerCart>();
        List<GameServerCart> carts;
        lock (_lock)
        {
            if (!_carts.TryGetValue(serverId, out carts))
            {
                carts = new List<GameServerCart>();
                _carts.Add(serverId, carts);
            }
            foreach (GameServerCart cart in carts)
            {
                if ((Now - cart.startTime).TotalSeconds >= EscortSetting.TotalTime)
                {
                    arrived.Add(cart);
                }
            }
            carts.RemoveAll(arrived.Contains);
            carts = new List<GameServerCart>(carts);
        }
        foreach (GameServerCart cart in arrived)
        {
            int gold = cart.Reward * (10000 - (cart.isRobbed ? EscortRobbedShare : 0)) / 10000;
            GameServerConnection owner = FindOnline(cart.ownerId);
            if (owner != null)
            {
                owner.PayEscort(gold);
            }
            else
            {
                lock (_lock)
                {
                    FindPlayerById(cart.ownerId).gold += gold;
                }
            }
        }
        return carts;
    }

    public void AddCart(int serverId, GameServerCart cart)
    {
        lock (_lock)
        {
            _carts[serverId].Add(cart);
        }
    }

    /// <summary>Marks the cart robbed; false when it was robbed already.</summary>
    public bool RobCart(GameServerCart cart)
    {
        lock (_lock)
        {
            if (cart.isRobbed)
            {
                return false;
            }
            cart.isRobbed = true;
            return true;
        }
    }

    /// <summary>A draw of the server's random in [min, max).</summary>
    public int NextRandom(int min, int max)
    {
        lock (_lock)
        {
            return _random.Next(min, max);
        }
    }

    public int EscortRewardRatio(int star)
    {
        return 10000 + (star - 1) * EscortStarRatio;
    }
}

/// <summary>A player's escort record of a day on the stand-in.</summary>
public class GameServerEscort
{
    public DateTime day;
    public int usedEscorts;
    public int usedRobs;
    public int star = 1;
    public List<int> usedCharacters = new List<int>();
    public GameServerCart robbing; // the cart being robbed, until the robbery's battle finishes
}

/// <summary>A cart on the road.</summary>
public class GameServerCart
{
    public long ownerId;
    public string ownerName;
    public int ownerLevel;
    public int star;
    public int rewardSystem;
    public int baseGold;
    public int ratio;
    public DateTime startTime;
    public bool isRobbed;
    public List<ArenaFightCharacterInfo> characters;

    public int Reward
    {
        get { return baseGold * ratio / 10000; }
    }
}

public partial class GameServerConnection
{
    private bool HandleEscort(Message message)
    {
        if (message is ReqEscortInfoMessage)
        {
            SendEscortInfo();
            return true;
        }
        EscortBoundedSetting setting = _state.EscortSetting;
        ReqEscortRefreshStarMessage refresh = message as ReqEscortRefreshStarMessage;
        if (refresh != null)
        {
            GameServerEscort escort = _state.GetEscort(_player);
            int cost = refresh.UpAll == 1 ? setting.OnceCost * (setting.MaxStar - escort.star) : setting.OnceCost;
            if (escort.star >= setting.MaxStar || _player.soul < cost)
            {
                Console.WriteLine("escort: " + _player.name + " can't refresh the star");
            }
            else
            {
                ChangeAttribute(PlayerAttributeType.Soul, _player.soul - cost);
                escort.star = refresh.UpAll == 1 ? setting.MaxStar : _state.NextRandom(escort.star + 1, setting.MaxStar + 1);
            }
            SendEscortInfo();
            return true;
        }
        ReqEscortStartMessage start = message as ReqEscortStartMessage;
        if (start != null)
        {
            GameServerEscort escort = _state.GetEscort(_player);
            List<ArenaFightCharacterInfo> characters = start.GetCharacters();
            Dictionary<int, CharacterBaseInfo> owned = _state.GetCharacters(_player);
            bool isOnRoad = _state.GetCarts(_player.serverId).Exists(c => c.ownerId == _player.playerId);
            if (escort.usedEscorts >= setting.EscortTimes || isOnRoad || characters.Count == 0 || characters.Count > EscortMgr.MAX_ESCORT_CHARACTER
                || characters.Exists(c => !owned.ContainsKey(c.CharacterId) || escort.usedCharacters.Contains(c.CharacterId)))
            {
                Console.WriteLine("escort: " + _player.name + " can't start a transport");
            }
            else
            {
                GameServerCart cart = new GameServerCart();
                cart.ownerId = _player.playerId;
                cart.ownerName = _player.name;
                cart.ownerLevel = _player.level;
                cart.star = escort.star;
                cart.rewardSystem = start.RewardSystem;
                cart.baseGold = setting.BaseGold;
                cart.ratio = _state.EscortRewardRatio(escort.star);
                cart.startTime = _state.Now;
                cart.characters = characters;
                _state.AddCart(_player.serverId, cart);
                escort.usedEscorts++;
                escort.star = 1;
                foreach (ArenaFightCharacterInfo character in characters)
                {
                    escort.usedCharacters.Add(character.CharacterId);
                }
            }
            SendEscortInfo();
            return true;
        }
        ReqEscortRobMessage rob = message as ReqEscortRobMessage;
        if (rob != null)
        {
            GameServerEscort escort = _state.GetEscort(_player);
            GameServerCart cart = _state.GetCarts(_player.serverId).Find(c => c.ownerId == rob.PlayerId);
            ResEscortRobMessage res = new ResEscortRobMessage();
            if (escort.usedRobs >= setting.RobTimes)
            {
                res.Result = 1;
            }
            else if (rob.PlayerId == _player.playerId)
            {
                res.Result = 3;
            }
            else if (cart == null || cart.isRobbed)
            {
                res.Result = 2;
            }
            else
            {
                escort.usedRobs++;
                escort.robbing = cart;
                res.Cargo = ToCargoInfo(cart);
            }
            Send(res);
            return true;
        }
        ReqEscortRobFinishMessage robFinish = message as ReqEscortRobFinishMessage;
        if (robFinish != null)
        {
            GameServerEscort escort = _state.GetEscort(_player);
            GameServerCart cart = escort.robbing;
            if (cart == null)
            {
                Console.WriteLine("escort: " + _player.name + " finished no robbery");
                return true;
            }
            escort.robbing = null;
            ResEscortRobFinishMessage res = new ResEscortRobFinishMessage();
            res.IsWin = robFinish.IsWin;
            if (robFinish.IsWin == 1 && _state.RobCart(cart))
            {
                int gold = cart.Reward * GameServerState.EscortRobbedShare / 10000;
                ChangeAttribute(PlayerAttributeType.Gold, _player.gold + gold);
                res.GetReward().Add(GameServerState.NewItemInfo(GameServerState.EscortGoldItem, gold));
            }
            Send(res);
            SendEscortInfo();
            return true;
        }
        return false;
    }

    /// <summary>Pays the playing player an arrived cart's gold.</summary>
    public void PayEscort(int gold)
    {
        ChangeAttribute(PlayerAttributeType.Gold, _player.gold + gold);
    }

    private void SendEscortInfo()
    {
        EscortBoundedSetting setting = _state.EscortSetting;
        GameServerEscort escort = _state.GetEscort(_player);
        ResEscortInfoMessage res = new ResEscortInfoMessage();
        res.VitRest = setting.EscortTimes - escort.usedEscorts;
        res.RobRest = setting.RobTimes - escort.usedRobs;
        EscortMainDetailInfo main = res.MainDetailInfo;
        main.StarNum = escort.star;
        main.OnceCost = setting.OnceCost;
        main.AllStartCost = setting.OnceCost * (setting.MaxStar - escort.star);
        main.TotalTime = setting.TotalTime;
        main.RewardRatio = _state.EscortRewardRatio(escort.star);
        EscortRewardBase reward = new EscortRewardBase();
        reward.System = (int)SystemType.Escort;
        reward.RewardId = GameServerState.EscortGoldItem;
        reward.RewardNum = setting.BaseGold;
        main.GetRewardBase().Add(reward);
        main.SetUsedCharactes(new List<int>(escort.usedCharacters));
        foreach (GameServerCart cart in _state.GetCarts(_player.serverId))
        {
            res.GetCargos().Add(ToCargoInfo(cart));
        }
        Send(res);
    }

    private EscortCargoInfo ToCargoInfo(GameServerCart cart)
    {
        EscortCargoInfo info = new EscortCargoInfo();
        info.PlayerID = cart.ownerId;
        info.PlayerName = cart.ownerName;
        info.PlayerLevel = cart.ownerLevel;
        info.StarNum = cart.star;
        info.RewardSystem = cart.rewardSystem;
        info.PassTime = (int)(_state.Now - cart.startTime).TotalSeconds;
        info.TotalTime = _state.EscortSetting.TotalTime;
        info.IsRobbed = cart.isRobbed ? 1 : 0;
        info.SetCharacters(cart.characters);
        return info;
    }
}
