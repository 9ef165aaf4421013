using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the rankings as the stand-in server computes them from its players, shown in RankingPanel's tabs
    public class RankingTests
    {
        // the rows a rank panel shows, in order
        static T[] Rows<T>(UIWrapContent content) where T : Component
        {
            // Child order need not match the order on screen, so rows are sorted by position. The
            // top row has the largest y and comes first.
            return content.GetComponentsInChildren<T>().OrderBy(row => -row.transform.localPosition.y).ToArray();
        }

        // the system's button in the Main scene opens its panel
        static T OpenSystem<T>(SystemType system) where T : Component
        {
            // Without the true flag, only active buttons are found, so the system must already be
            // open to this player. Otherwise First throws.
            TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>().First(b => b.systemType == system));
            T panel = null;
            // The panel is assigned inside the condition so that the object the wait found is the
            // one returned. It must be both present and opened.
            Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<T>()) != null && TestGame.Opened(panel)));
            return panel;
        }

        // a player ranks his character up (the character list's rank-up board); another, of the tenth level, opens the
        // rankings: the stronger one is first on power, with the power his own game computes
        [Fact]
        public void RanksTheStrongerPlayerFirstOnPower()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "strong", "Strong");
                MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
                Character character = player.GetCharacterById(1001);
                float weakPower = player.FightAbility;
                // The rank-up button lives on the CharacterRankUpPanel under the character panel's
                // board root.
                TestGame.Click(OpenSystem<SelectCharacterPanel1>(SystemType.Character).boardRoot.GetComponent<CharacterRankUpPanel>().btnRankUp);
                StageUpAttributePanel shown = null; // after the rank-up's effect, the new attributes
                // Both conditions are awaited, so the power read next already includes the new
                // stage.
                Assert.True(TestGame.Until(() => character.Stage == 1 && (shown = Object.FindObjectOfType<StageUpAttributePanel>()) != null && TestGame.Opened(shown)));
                // Rounded because the ranking list carries whole numbers and is compared against
                // MathUtil.RoundToInt.
                int strongPower = MathUtil.RoundToInt(player.FightAbility);
                Assert.True(player.FightAbility > weakPower);
                // Logout hands back the login used for the next player.
                login = TestGame.Logout();

                TestGame.EnterMainAsNewPlayer(login, "weak", "Weak");
                server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, "Weak", PlayerAttributeType.Level, 10); // the rankings open at level 10
                // Inactive buttons are included: the button exists but is hidden until the level
                // change reaches the client, so it is found first and then awaited.
                SystemButton button = Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(b => b.systemType == SystemType.Ranking);
                Assert.True(TestGame.Until(() => button.gameObject.activeSelf));
                TestGame.Click(button);
                RankingPanel ranking = null;
                Assert.True(TestGame.Until(() => (ranking = Object.FindObjectOfType<RankingPanel>()) != null));
                Assert.True(TestGame.Opened(ranking));
                PlayerPowerRankPanel power = ranking.playerPowerPanel.GetComponent<PlayerPowerRankPanel>();
                Assert.True(TestGame.Opened(power));
                CharacterRankMgr rankMgr = Singleton<GameManager>.Instance.CharacterRankMgr;
                // Waiting for the player's own rank ensures the server's list has arrived before
                // the rows are read. Rank 2 places the weak player behind.
                Assert.True(TestGame.Until(() => rankMgr.CurSelfPlayerPowerRank == 2));
                // Neither player has paid, so both show VIP0.
                Assert.Equal(new[] { "Strong VIP0", "Weak VIP0" }, Rows<PlayerPowerRankItem>(power.rankContent).Select(row => row.playerNameAndVipLab.text));
                // The list's order matches the rows: the stronger player's rounded power first,
                // then the unchanged starting power.
                Assert.Equal(new[] { strongPower, MathUtil.RoundToInt(weakPower) }, rankMgr.PlayerPowerList.Select(rank => rank.Fighting));
                // The second entry is the weak player logged in now, so its power must equal his
                // current, rounded fight ability.
                Assert.Equal(MathUtil.RoundToInt(Singleton<GameManager>.Instance.MainPlayer.FightAbility), rankMgr.PlayerPowerList[1].Fighting);

                // the character both have is the stronger one's, at his stage
                TestGame.Click(ranking.characterPowerToggle);
                CharacterPowerRankPanel characterPower = ranking.characterPowerPanel.GetComponent<CharacterPowerRankPanel>();
                Assert.True(TestGame.Opened(characterPower));
                CharacterPowerRankItem first = Rows<CharacterPowerRankItem>(characterPower.rankContent)[0];
                Assert.Equal("Strong VIP0", first.playerNameAndVipLab.text);
                // The character row shows the same rounded number as the player ranking.
                Assert.Equal("Power " + strongPower, first.powerLab.text);
                TestGame.Logout();
            });
        }

        // one player reaches the second level (a daily mission's and an achievement's exp); the other, raised to the
        // tenth by the operators, opens the rankings: level and fight power (equal for both: the level decides) list him first;
        // the recharge ranking lists them by what they paid
        [Fact]
        public void RankingsListBothPlayersInTheStandInsOrder()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "leader", "Leader");
                GameManager gameMgr = Singleton<GameManager>.Instance;
                SignPanel sign = OpenSystem<SignPanel>(SystemType.Sign);
                TestGame.Click(sign.btnSign);
                // Signing finishes daily mission 1, whose reward is received next.
                Assert.True(TestGame.Until(() => gameMgr.DailyMgr.FinishedDailyMissions.Contains(1)));
                TestGame.Click(sign.transform.Find("closeBtn"));
                DailyMissionPanel missions = OpenSystem<DailyMissionPanel>(SystemType.DailyTask);
                TestGame.Click(missions.dailyMissionContent.GetComponentsInChildren<DailyMissionItem>().First(row => row.DailyMissionId == 1).receiveBtn);
                // The reward counts as taken only once the status reaches Rewarded. A finished but
                // unclaimed mission would fail here.
                Assert.True(TestGame.Until(() => gameMgr.DailyMgr.GetDailyMissionInfo(1).Status == (int)CondtionRewardMissionStatus.Rewarded));
                TestGame.Click(missions.transform.Find("closeBtn"));
                // The reward of achievement 1, added to the mission's, brings the leader to level
                // 2.
                TestGame.Click(OpenSystem<AchievementPanel>(SystemType.Achievement).achievementContent.GetComponentsInChildren<AchievementItem>().First(row => row.AchievementId == 1).receiveBtn);
                Assert.True(TestGame.Until(() => gameMgr.MainPlayer.PlayerInfo.PlayerLevel == 2));
                login = TestGame.Logout();

                TestGame.EnterMainAsNewPlayer(login, "follower", "Follower");
                int serverId = Singleton<LoginManager>.Instance.CurServer.id;
                server.SetPlayerAttribute(serverId, "Follower", PlayerAttributeType.Level, 10); // the rankings open at level 10
                SystemButton button = Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(b => b.systemType == SystemType.Ranking);
                Assert.True(TestGame.Until(() => button.gameObject.activeSelf));
                TestGame.Click(button);
                RankingPanel ranking = null;
                Assert.True(TestGame.Until(() => (ranking = Object.FindObjectOfType<RankingPanel>()) != null));
                Assert.True(TestGame.Opened(ranking));

                PlayerPowerRankPanel power = ranking.playerPowerPanel.GetComponent<PlayerPowerRankPanel>(); // the first tab
                Assert.True(TestGame.Opened(power));
                Assert.True(TestGame.Until(() => gameMgr.CharacterRankMgr.CurSelfPlayerPowerRank == 1)); // asked again at level 10
                Assert.Equal(new[] { "Follower VIP0", "Leader VIP0" }, Rows<PlayerPowerRankItem>(power.rankContent).Select(row => row.playerNameAndVipLab.text));

                TestGame.Click(ranking.playerLevelToggle);
                PlayerLevelRankPanel level = ranking.playerLevelPanel.GetComponent<PlayerLevelRankPanel>();
                Assert.True(TestGame.Opened(level));
                // Each tab asks for its own list, so its own rank is awaited before the rows are
                // read.
                Assert.True(TestGame.Until(() => gameMgr.CharacterRankMgr.CurSelfPlayerLevelRank == 1));
                Assert.Equal(new[] { "Follower VIP0", "Leader VIP0" }, Rows<PlayerLevelRankItem>(level.rankContent).Select(row => row.playerNameAndVipLab.text));
                // Levels 10 and 2 in that order: the operators' raise outranks the earned level.
                Assert.Equal(new[] { "Lv.10", "Lv.2" }, Rows<PlayerLevelRankItem>(level.rankContent).Select(row => row.levelLab.text));
                // selfRankInfo shows the logged-in player's own row.
                Assert.Equal("Follower VIP0", level.selfRankInfo.playerNameAndVipLab.text);

                // each character's best player: the character both start with is the follower's, of the higher level
                TestGame.Click(ranking.characterPowerToggle);
                CharacterPowerRankPanel characterPower = ranking.characterPowerPanel.GetComponent<CharacterPowerRankPanel>();
                Assert.True(TestGame.Opened(characterPower));
                CharacterPowerRankItem[] characters = Rows<CharacterPowerRankItem>(characterPower.rankContent);
                Assert.Equal(3, characters.Length); // the ranked characters of the ranking setting
                // Only one character row belongs to the follower, the one at index 0.
                Assert.True(TestGame.Until(() => gameMgr.CharacterRankMgr.SelfCountInCharacterPowerRankList == 1));
                Assert.Equal("Follower VIP0", characters[0].playerNameAndVipLab.text);

                // no battles fought, no gang battle finished: the characters are listed without wins, no gang ranks
                TestGame.Click(ranking.characterWinToggle);
                CharacterWinRankPanel wins = ranking.characterWinPanel.GetComponent<CharacterWinRankPanel>();
                Assert.True(TestGame.Opened(wins));
                // With no wins, the list keeps the characters in id order.
                Assert.Equal(new[] { 1001, 1002, 1003 }, gameMgr.CharacterRankMgr.CharacterWinList.Select(rank => rank.CharacterId));
                Assert.Equal(3, Rows<CharacterWinRankItem>(wins.rankContent).Length);
                TestGame.Click(ranking.gangBattleToggle);
                GangBattleRankPanel gangs = ranking.gangBattlePanel.GetComponent<GangBattleRankPanel>();
                Assert.True(TestGame.Opened(gangs));
                Assert.True(gangs.noContentObj.activeSelf);
                // The ranking panel is closed so the recharge-rank button in the Main scene can be
                // reached.
                TestGame.Click(ranking.transform.Find("closeBtn"));

                // the recharge ranking of the day: both paid (the test marks their payments paid), the leader more
                server.Recharge(serverId, "Follower", 300);
                server.Recharge(serverId, "Leader", 600);
                // Only the follower is online, so only his charge can be awaited. The leader's 600
                // shows only in the list.
                Assert.True(TestGame.Until(() => gameMgr.MainPlayer.PlayerInfo.Charge == 300));
                TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>().First(b => b.systemType == SystemType.RechargeRank));
                RechargeRankPanel recharge = null;
                Assert.True(TestGame.Until(() => (recharge = Object.FindObjectOfType<RechargeRankPanel>()) != null));
                Assert.True(TestGame.Opened(recharge));
                RechargeRankMgr rechargeRank = gameMgr.RechargeRankMgr;
                // The one-day list is null until the server answers, so it is awaited before
                // MyRank is read.
                Assert.True(TestGame.Until(() => rechargeRank.GetRankListByTypeAndShowType(RechargeRankMgr.RankType.Recharge, RechargeRankMgr.ShowType.OneDay) != null));
                // 300 is less than 600, so the follower is second.
                Assert.Equal(2, rechargeRank.GetRankListByTypeAndShowType(RechargeRankMgr.RankType.Recharge, RechargeRankMgr.ShowType.OneDay).MyRank);
                TestGame.Click(recharge.RankContentBtn);
                RechargeRankListItem list = recharge.rankListOpenClose.GetComponent<RechargeRankListItem>();
                Assert.True(TestGame.Opened(list));
                // This list shows names without the VIP suffix.
                Assert.Equal(new[] { "Leader", "Follower" }, Rows<RechargeRankItem>(list.rankContent).Select(row => row.labelPlayerName.text));
                TestGame.Logout(); // leaves the game as a player does, so nothing of it runs on
            });
        }
    
        // LinFeng, first of the power ranking, takes the points the night settled (the rankingAward table's) and buys a good
        // with them in the ranking shop that the rankings' shop button opens
        [Fact]
        public void TheFirstTakesHisRankingPointsAndBuysInTheRankingShop()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                GameManager gameMgr = Singleton<GameManager>.Instance;
                server.SetPlayerAttribute(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", PlayerAttributeType.Level, 10); // the rankings open at level 10
                server.NextDay();
                // The award row whose MinRank is 1 holds the first place's points.
                RankingAward award = Singleton<ConfigManager>.Instance.RankingAward.ConfigList.First(row => row.MinRank == 1);
                int points = award.FightingRankingPoint + award.LevelRankingPoint; // first in power and in level
                Assert.True(TestGame.Until(() => gameMgr.CharacterRankMgr.CurRankAwardPoint == points));
                RankingPanel ranking = OpenSystem<RankingPanel>(SystemType.Ranking);
                Assert.True(ranking.getRewardBtn.isEnabled);
                TestGame.Click(ranking.getRewardBtn);
                // The balance equals the award exactly, so a new player holds no rank points
                // before it. The button turns off once the award is taken.
                Assert.True(TestGame.Until(() => gameMgr.MainPlayer.GetCurrency(CurrencyType.RankPoint) == points && !ranking.getRewardBtn.isEnabled));

                TestGame.Click(ranking.rankShopBtn);
                ShopPanel shop = null;
                // Several ShopPanel objects may exist, so only the one of the ranking shop counts.
                Assert.True(TestGame.Until(() => (shop = Object.FindObjectsOfType<ShopPanel>().FirstOrDefault(panel => panel.shopType == ShopType.RankingShop)) != null && TestGame.Opened(shop)));
                ShopItemIconInfo good = null;
                // Goods appear only after the shop's items load.
                Assert.True(TestGame.Until(() => (good = shop.GetComponentsInChildren<ShopItemIconInfo>().FirstOrDefault()) != null));
                TestGame.Click(good);
                BuyItemPanel buy = null;
                Assert.True(TestGame.Until(() => (buy = Object.FindObjectOfType<BuyItemPanel>()) != null && TestGame.Opened(buy)));
                TestGame.Click(buy.btnBuy);
                // The price is found through the clicked good's Index, its ShopItemId, and the
                // base info. The award must be at least this price for the expected balance.
                int price = gameMgr.Shop.GetShopBaseInfo(gameMgr.Shop.FindShopInfo(ShopType.RankingShop).ItemList.First(item => item.Index == good.Index).ShopItemId).Price;
                Assert.True(TestGame.Until(() => gameMgr.MainPlayer.GetCurrency(CurrencyType.RankPoint) == points - price));

                // the refresh button asks for the refresh card he lacks; midnight draws the goods anew for him online
                TestGame.Click(buy.btnClose);
                TestGame.Click(shop.transform.Find("refreshBtn"));
                AlertMessage tip = null;
                // The alert only proves the refresh was refused. The goods are left as they were.
                Assert.True(TestGame.Until(() => (tip = Object.FindObjectOfType<AlertMessage>()) != null && tip.labMessage.text == LanUtil.GetLanStr(6571)));
                List<ShopItemInfo> goods = gameMgr.Shop.FindShopInfo(ShopType.RankingShop).ItemList;
                Assert.Contains(goods, item => item.ResNum == 0);
                // its own refresh card, given while it is open, shows beside the button and draws the goods anew
                int card = ShopMgr.GetRefreshShopItemId(ShopType.RankingShop);
                server.GiveItems(Singleton<LoginManager>.Instance.CurServer.id, "LinFeng", card, 1);
                // The count beside the button follows the card as it arrives, without the shop
                // being reopened.
                Assert.True(TestGame.Until(() => shop.refreshCardNum.text == string.Format(LanUtil.GetLanStr(2306), 1)));
                TestGame.Click(shop.transform.Find("refreshBtn"));
                // A new list object means the server sent fresh goods. The card is spent, so its
                // count is 0.
                Assert.True(TestGame.Until(() => gameMgr.Shop.FindShopInfo(ShopType.RankingShop).ItemList != goods && gameMgr.ItemMgr.GetItemCount(card) == 0));
                // The new list is kept so the midnight draw can be told apart from it.
                goods = gameMgr.Shop.FindShopInfo(ShopType.RankingShop).ItemList;
                server.NextDay();
                Assert.True(TestGame.Until(() => gameMgr.Shop.FindShopInfo(ShopType.RankingShop).ItemList != goods));
                Assert.All(gameMgr.Shop.FindShopInfo(ShopType.RankingShop).ItemList, item => Assert.Equal(1, item.ResNum));
                TestGame.Logout();
            });
        }
    }
}
