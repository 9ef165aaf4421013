// Stand-in for the game server's month cards, as far as the free privilege card goes: each player may take it
// once; it is the privilege card (the recharge list's privilege card commodity) for FreePrivilegeCardDays days
// on the stand-in's clock. The client learns before game start whether it was taken, and the card if so.
using System;
using System.Collections.Generic;

public partial class GameServerState
{
    public const int PrivilegeCardCommodityId = 2;
    public const int FreePrivilegeCardDays = 3;

    private Dictionary<long, DateTime> _privilegeCards = new Dictionary<long, DateTime>(); // by player id: when the card ends

    public bool HasPrivilegeCard(long playerId)
    {
        lock (_lock)
        {
            DateTime end;
            return _privilegeCards.TryGetValue(playerId, out end) && end > Now;
        }
    }

    /// <summary>Gives the free privilege card; false when the player took it before.</summary>
    public bool TakeFreePrivilegeCard(long playerId)
    {
        lock (_lock)
        {
            if (_privilegeCards.ContainsKey(playerId))
            {
                return false;
            }
            _privilegeCards.Add(playerId, Now.AddDays(FreePrivilegeCardDays));
            return true;
        }
    }

    /// <summary>Whether the player took the free card, and the card (its days left) if so.</summary>
    public ResFreePrivilegeCardMessage GetFreePrivilegeCard(long playerId)
    {
        lock (_lock)
        {
            ResFreePrivilegeCardMessage card = new ResFreePrivilegeCardMessage();
            DateTime end;
            if (_privilegeCards.TryGetValue(playerId, out end))
            {
                card.IsUsed = 1;
                card.CommodityId = PrivilegeCardCommodityId;
                card.Validity = Math.Max(0, (int)Math.Ceiling((end - Now).TotalDays));
            }
            return card;
        }
    }
}

public partial class GameServerConnection
{
    private bool HandleMonthCard(Message message)
    {
        if (!(message is ReqGetFreePrivilegeCardMessage))
        {
            return false;
        }
        if (!_state.TakeFreePrivilegeCard(_player.playerId))
        {
            Console.WriteLine("[GameServer] {0} took the free privilege card before", _player.name);
        }
        SendFreePrivilegeCard();
        return true;
    }

    private void SendFreePrivilegeCard()
    {
        Send(_state.GetFreePrivilegeCard(_player.playerId));
    }
}
