// Stand-in for the game server's knife (KnifeMgr): each player's knife level (KnifeConfig id: stage * 100 + star,
// from the first row) and skins (KnifeSkinConfig: the first one in use for good, the others bought for soul for
// the days of their RewardItem rows, id = days (0: for good), count = soul, from their Level's stage on).
// At game start the skin prices (ResKnifeSkinConfigMessage) and the knife (ResKnifeInfoMessage); an upgrade takes
// the current row's NeedItem (attribute items from the player's record) and moves to the next star, or the next
// stage's first; buying or using a skin answers ResKnifeSkinMessage (0: done) and the knife again; a skin whose
// time ran out goes back to not bought (the first one comes back in use). Refused requests change nothing.
using System;
using System.Collections.Generic;

/// <summary>A player's knife as the stand-in keeps it.</summary>
public class GameServerKnife
{
    public int knifeId;
    public Dictionary<int, KnifeMgr.SkinState> skins = new Dictionary<int, KnifeMgr.SkinState>(); // by skin id
    public Dictionary<int, DateTime> expiry = new Dictionary<int, DateTime>();                     // skins bought for some days
}

public partial class GameServerState
{
    private Dictionary<long, GameServerKnife> _knives = new Dictionary<long, GameServerKnife>(); // by player id

    /// <summary>The player's knife (each connection locks the player while it works on it).</summary>
    public GameServerKnife GetKnife(GameServerPlayer player)
    {
        lock (_lock)
        {
            GameServerKnife knife;
            if (!_knives.TryGetValue(player.playerId, out knife))
            {
                knife = new GameServerKnife();
                knife.knifeId = _config.knifeConfig.FirstId;
                foreach (KnifeSkinConfig skin in _config.knifeSkinConfig.ConfigList)
                {
                    knife.skins.Add(skin.Id, knife.skins.Count == 0 ? KnifeMgr.SkinState.Using : KnifeMgr.SkinState.DeActivated);
                }
                _knives.Add(player.playerId, knife);
            }
            return knife;
        }
    }
}

public partial class GameServerConnection
{
    private void StartKnife()
    {
        ResKnifeSkinConfigMessage prices = new ResKnifeSkinConfigMessage();
        foreach (KnifeSkinConfig skin in _state.Config.knifeSkinConfig.ConfigList)
        {
            KnifeSkinConfigInfo info = new KnifeSkinConfigInfo();
            info.Level = skin.Level;
            foreach (ItemNeed price in skin.RewardItem)
            {
                info.GetRewardItem().Add(new ItemInfo { ItemId = price.id, ItemCount = price.count });
            }
            prices.GetKnifeSkinConfigList().Add(info);
        }
        prices.PercentValue = 10000;
        Send(prices);
        lock (_player)
        {
            SendKnife();
        }
    }

    private bool HandleKnife(Message message)
    {
        if (message is ReqKnifeUpgradeMessage)
        {
            UpgradeKnife();
        }
        else if (message is ReqKnifeSkinMessage)
        {
            ReqKnifeSkinMessage req = (ReqKnifeSkinMessage)message;
            KnifeSkin(req.Skinid, req.DateNum, (KnifeSkinType)req.Type);
        }
        else if (message is ReqKnifeTimeOutMessage)
        {
            lock (_player)
            {
                SendKnife();
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    private void UpgradeKnife()
    {
        lock (_player)
        {
            GameServerKnife knife = _state.GetKnife(_player);
            KnifeConfigs configs = _state.Config.knifeConfig;
            ResKnifeUpgradeMessage result = new ResKnifeUpgradeMessage();
            if (configs.IsLast(knife.knifeId) || !TakeAttributeItems(configs.GetConfigById(knife.knifeId).NeedItem))
            {
                Console.WriteLine("[GameServer] knife upgrade refused: at the last level or the cost is not met");
                result.Result = 1;
                Send(result);
                return;
            }
            int next = knife.knifeId + 1;
            knife.knifeId = configs.FindConfigById(next) != null ? next : KnifeMgr.GetSoulPressId(KnifeMgr.GetSoulPressStage(knife.knifeId) + 1, 0);
            Send(result);
        }
    }

    private void KnifeSkin(int skinId, int days, KnifeSkinType type)
    {
        lock (_player)
        {
            GameServerKnife knife = _state.GetKnife(_player);
            Expire(knife);
            KnifeMgr.SkinState state;
            KnifeSkinConfig config = _state.Config.knifeSkinConfig.FindConfigById(skinId);
            ResKnifeSkinMessage result = new ResKnifeSkinMessage();
            result.RsultSkin = 1;
            if (config != null && knife.skins.TryGetValue(skinId, out state))
            {
                if (type == KnifeSkinType.Use && state == KnifeMgr.SkinState.Activated)
                {
                    foreach (int id in new List<int>(knife.skins.Keys))
                    {
                        if (knife.skins[id] == KnifeMgr.SkinState.Using)
                        {
                            knife.skins[id] = KnifeMgr.SkinState.Activated;
                        }
                    }
                    knife.skins[skinId] = KnifeMgr.SkinState.Using;
                    result.RsultSkin = 0;
                }
                else if (type == KnifeSkinType.Buy && KnifeMgr.GetSoulPressStage(knife.knifeId) >= config.Level)
                {
                    ItemNeed[] prices = Array.FindAll(config.RewardItem, price => price.id == days);
                    if (prices.Length > 0 && _player.soul >= prices[0].count)
                    {
                        ChangeAttribute(PlayerAttributeType.Soul, _player.soul - prices[0].count);
                        if (state == KnifeMgr.SkinState.DeActivated)
                        {
                            knife.skins[skinId] = KnifeMgr.SkinState.Activated;
                        }
                        if (days == 0)
                        {
                            knife.expiry.Remove(skinId);
                        }
                        else
                        {
                            DateTime from = knife.expiry.ContainsKey(skinId) ? knife.expiry[skinId] : _state.Now;
                            knife.expiry[skinId] = from.AddDays(days);
                        }
                        result.RsultSkin = 0;
                    }
                }
            }
            if (result.RsultSkin != 0)
            {
                Console.WriteLine("[GameServer] knife skin {0} ({1}) refused", skinId, type);
            }
            Send(result);
            SendKnife();
        }
    }

    // skins whose days are over go back to not bought; the first skin comes back in use when the one in use went
    private void Expire(GameServerKnife knife)
    {
        foreach (KeyValuePair<int, DateTime> pair in new List<KeyValuePair<int, DateTime>>(knife.expiry))
        {
            if (pair.Value > _state.Now)
            {
                continue;
            }
            if (knife.skins[pair.Key] == KnifeMgr.SkinState.Using)
            {
                knife.skins[_state.Config.knifeSkinConfig.ConfigList[0].Id] = KnifeMgr.SkinState.Using;
            }
            knife.skins[pair.Key] = KnifeMgr.SkinState.DeActivated;
            knife.expiry.Remove(pair.Key);
        }
    }

    private void SendKnife()
    {
        GameServerKnife knife = _state.GetKnife(_player);
        Expire(knife);
        ResKnifeInfoMessage info = new ResKnifeInfoMessage();
        info.KnifeStageId = knife.knifeId;
        foreach (KeyValuePair<int, KnifeMgr.SkinState> skin in knife.skins)
        {
            KnifeSkinInfo skinInfo = new KnifeSkinInfo();
            skinInfo.SkinId = skin.Key;
            skinInfo.SkinState = (int)skin.Value;
            DateTime until;
            skinInfo.LeftTime = knife.expiry.TryGetValue(skin.Key, out until) ? (int)(until - _state.Now).TotalSeconds : -1;
            info.GetSkinList().Add(skinInfo);
        }
        Send(info);
    }
}
