// Stand-in for the game server's special shop: its goods are the shop table's special shop rows (the special store
// setting holds none), each player's drawn as a shop of their own (SpecialShopType, anew at the stand-in's midnight);
// a purchase is the shop's (the price with its premium, in its currency; the item given, the goods counted down). The
// client hears of the goods before game start and after each purchase.
using System;
using System.Collections.Generic;

public partial class GameServerState
{
    public const ShopType SpecialShopType = (ShopType)6; // no shop of the client's: its goods are the special shop's
}

public partial class GameServerConnection
{
    private bool HandleSpecialShop(Message message)
    {
        if (!(message is ReqSpecialShopBuyMessage))
        {
            return false;
        }
        int type = (int)GameServerState.SpecialShopType;
        int price;
        ShopBaseInfo commodity;
        ShopItemInfo goods = _state.FindShopGoods(_player.playerId, type, ((ReqSpecialShopBuyMessage)message).Index, out price, out commodity);
        if (goods != null && PayCurrency((CurrencyType)commodity.PriceType, price))
        {
            _state.CountShopGoodsDown(goods);
            GiveItems(new List<ItemInfo> { commodity.ShopItemDetail });
        }
        else
        {
            Console.WriteLine("[GameServer] {0} can't buy the special shop's goods", _player.name);
        }
        SendSpecialShop();
        return true;
    }

    private void SendSpecialShop()
    {
        ResSpecialShopInfoMessage message = new ResSpecialShopInfoMessage();
        message.SetItems(_state.GetShopInfo(_player.playerId, (int)GameServerState.SpecialShopType).GetInfo());
        Send(message);
    }
}
