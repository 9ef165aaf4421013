// Stand-in for the game server's Shuluoling (ShuluolingMgr, the soul collaterals): each player's level
// (SpiritCollateralsConfig id: stage * 100 + star, from the first row) and searches. At game start the level
// with the search's cool-down left (ResSoulCollateralsInfoMessage) and the searches left of the day
// (ResSoulCollaterNumMessage, SearchTimes a day). A search, while one is left, off cool-down and below the last
// level, finds red or white by the server's own random, rewards gold (red more) and starts the cool-down; a level
// up takes the row's NeedItem (attribute items from the player's record) and moves to the next star or stage.
using System;
using System.Collections.Generic;

/// <summary>A player's Shuluoling as the stand-in keeps it.</summary>
public class GameServerShuluoling
{
    public int collateralsId;
    public DateTime day;          // the day searchesLeft is of
    public int searchesLeft;
    public DateTime coolDownEnd;
}

public partial class GameServerState
{
    public const int SearchTimes = 5;
    public const int SearchCoolDownSeconds = 60;
    public const int RedSearchGold = 200;
    public const int WhiteSearchGold = 50;

    private Dictionary<long, GameServerShuluoling> _shuluolings = new Dictionary<long, GameServerShuluoling>(); // by player id
    private readonly Random _searchRandom = new Random();

    /// <summary>The player's Shuluoling, its searches renewed on a new day (each connection locks the player while it works on it).</summary>
    public GameServerShuluoling GetShuluoling(GameServerPlayer player)
    {
        lock (_lock)
        {
            GameServerShuluoling shuluoling;
            if (!_shuluolings.TryGetValue(player.playerId, out shuluoling))
            {
                shuluoling = new GameServerShuluoling();
                shuluoling.collateralsId = _config.spiritCollateralsConfig.FirstId;
                _shuluolings.Add(player.playerId, shuluoling);
            }
            if (shuluoling.day != Now.Date)
            {
                shuluoling.day = Now.Date;
                shuluoling.searchesLeft = SearchTimes;
            }
            return shuluoling;
        }
    }

    /// <summary>Red or white, by the server's own random.</summary>
    public ShuluolingType DrawSearch()
    {
        lock (_lock)
        {
            return _searchRandom.Next(2) == 0 ? ShuluolingType.red : ShuluolingType.white;
        }
    }
}

public partial class GameServerConnection
{
    private void StartShuluoling()
    {
        lock (_player)
        {
            GameServerShuluoling shuluoling = _state.GetShuluoling(_player);
            ResSoulCollateralsInfoMessage info = new ResSoulCollateralsInfoMessage();
            info.CollateralsId = shuluoling.collateralsId;
            info.CdTime = CoolDownLeft(shuluoling);
            Send(info);
            SendSearchesLeft(shuluoling);
        }
    }

    private bool HandleShuluoling(Message message)
    {
        if (message is ReqSoulCollateralsSearchMessage)
        {
            Search();
        }
        else if (message is ReqSoulCollateralsLevelUpMessage)
        {
            LevelUpShuluoling();
        }
        else
        {
            return false;
        }
        return true;
    }

    private int CoolDownLeft(GameServerShuluoling shuluoling)
    {
        return Math.Max(0, (int)Math.Ceiling((shuluoling.coolDownEnd - _state.Now).TotalSeconds));
    }

    private void SendSearchesLeft(GameServerShuluoling shuluoling)
    {
        ResSoulCollaterNumMessage num = new ResSoulCollaterNumMessage();
        num.LeftTimes = shuluoling.searchesLeft;
        num.TotalTimes = GameServerState.SearchTimes;
        Send(num);
    }

    private void Search()
    {
        lock (_player)
        {
            GameServerShuluoling shuluoling = _state.GetShuluoling(_player);
            ResSoulCollateralsSearchMessage result = new ResSoulCollateralsSearchMessage();
            if (shuluoling.searchesLeft <= 0 || CoolDownLeft(shuluoling) > 0 || _state.Config.spiritCollateralsConfig.IsLast(shuluoling.collateralsId))
            {
                Console.WriteLine("[GameServer] Shuluoling search refused: none left, cooling down or at the last level");
                result.Result = 1;
                Send(result);
                return;
            }
            ShuluolingType type = _state.DrawSearch();
            int gold = type == ShuluolingType.red ? GameServerState.RedSearchGold : GameServerState.WhiteSearchGold;
            shuluoling.searchesLeft--;
            shuluoling.coolDownEnd = _state.Now.AddSeconds(GameServerState.SearchCoolDownSeconds);
            ChangeAttribute(PlayerAttributeType.Gold, _player.gold + gold);
            result.CdTime = GameServerState.SearchCoolDownSeconds;
            result.Type = (int)type;
            result.GetRewardList().Add(new ItemInfo { ItemId = (int)PlayerAttributeType.Gold, ItemCount = gold });
            Send(result);
            SendSearchesLeft(shuluoling);
        }
    }

    private void LevelUpShuluoling()
    {
        lock (_player)
        {
            GameServerShuluoling shuluoling = _state.GetShuluoling(_player);
            SpiritCollateralsConfigs configs = _state.Config.spiritCollateralsConfig;
            ResSoulCollateralsUpMessage result = new ResSoulCollateralsUpMessage();
            if (configs.IsLast(shuluoling.collateralsId) || !TakeAttributeItems(configs.GetConfigById(shuluoling.collateralsId).NeedItem))
            {
                Console.WriteLine("[GameServer] Shuluoling level up refused: at the last level or the cost is not met");
                result.Result = 1;
                Send(result);
                return;
            }
            int next = shuluoling.collateralsId + 1;
            shuluoling.collateralsId = configs.FindConfigById(next) != null ? next : (shuluoling.collateralsId / 100 + 1) * 100;
            Send(result);
        }
    }
}
