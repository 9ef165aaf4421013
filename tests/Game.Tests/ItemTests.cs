using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the player's items against the stand-in server: the bag and selling, the reactor, the lottery, equipment upgrade
    public class ItemTests
    {
        const int Piece = 21001;     // a character's soul piece
        const int Ore = 31001;       // a material (price 5)
        const int Iron = 31002;      // composed from 3 ores, decomposed into 2 (price 20)

        // a new player in the Main scene, who logs out at the end
        static void Play(string name, System.Action<GameManager, GameServer> job)
        {
            TestGame.Boot((init, login, server) =>
            {
                // the server list comes over HTTP: a login before it has no server to go to
                Assert.True(TestGame.Until(() => Singleton<LoginManager>.Instance.CurServer != null));
                TestGame.EnterMainAsNewPlayer(login, name, name);
                job(Singleton<GameManager>.Instance, server);
                TestGame.Logout(); // off the server before it stops, so that the next game starts clean
            });
        }

        /// <summary>
        /// waits for the first active panel of type T that is opened, and returns it
        /// </summary>
        static T Opened<T>() where T : Component
        {
            T panel = null;
            Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<T>()) != null && TestGame.Opened(panel)));
            return panel;
        }

        /// <summary>
        /// the count is checked against the count before, so items already held do not matter; the
        /// wait ends only when exactly count more are shown
        /// </summary>
        static void Give(GameServer server, int itemId, int count)
        {
            ItemMgr itemMgr = Singleton<GameManager>.Instance.ItemMgr;
            int before = itemMgr.GetItemCount(itemId);
            PlayerBaseInfo player = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
            server.GiveItems(player.ServerId, player.PlayerName, itemId, count);
            Assert.True(TestGame.Until(() => itemMgr.GetItemCount(itemId) == before + count));
        }

        /// <summary>
        /// only the row's active icons, in hierarchy order; hidden icons are not listed
        /// </summary>
        static int[] Shown(ItemGroup row)
        {
            return System.Array.ConvertAll(row.GetComponentsInChildren<ItemIconInfo>(), icon => icon.ItemId);
        }

        // the bag job: the bag lists the items of the chosen type, an item's tip offers it for sale, the sale takes it for gold
        [Fact]
        public void TheBagListsItemsByTypeAndSellsOne()
        {
            Play("bagger", (gameMgr, server) =>
            {
                Give(server, Piece, 3);
                Give(server, Ore, 4);
                Give(server, Iron, 1);

                OpenSystem(SystemType.Bag);
                BagPanel bag = Opened<BagPanel>();
                ItemGroup row = bag.wrapItemGroup.GetComponentInChildren<ItemGroup>();
                // the ore and the iron are not under the first tab
                Assert.Equal(new[] { Piece }, Shown(row)); // the soul pieces first
                TestGame.Click(bag.breachToggle);
                Assert.Equal(new[] { Ore, Iron }, Shown(row));

                // index 0 is the ore, listed before the iron
                TestGame.Click(row.GetComponentsInChildren<ItemIconInfo>()[0]); // the ore's tip
                SellItemTips tips = Opened<SellItemTips>();
                Assert.Equal("5", tips.sellPriceLable.text);
                TestGame.Click(tips.sellBtn);
                SellItemPanel sell = Opened<SellItemPanel>();
                TestGame.Click(sell.btnAdd);
                // btnAdd raises the amount from 1 to 2: 2 × 5 = 10
                Assert.Equal("10", sell.labTotalPrice.text);
                int gold = gameMgr.MainPlayer.PlayerInfo.Gold;
                TestGame.Click(sell.btnSell);
                // 4 ores − 2 sold = 2, and the gold grows by 2 × 5 = 10
                Assert.True(TestGame.Until(() => gameMgr.ItemMgr.GetItemCount(Ore) == 2));
                Assert.True(TestGame.Until(() => gameMgr.MainPlayer.PlayerInfo.Gold == gold + 10));
                Assert.True(TestGame.Until(() => !tips.GetComponent<OpenClosePanel>().IsOpened)); // the tip closes with the sale
            });
        }

        // the reactor job: compose an item from its materials and decompose it into its parts, each shown as a reward
        [Fact]
        public void TheReactorComposesAndDecomposesAnItem()
        {
            Play("alchemist", (gameMgr, server) =>
            {
                ItemMgr items = gameMgr.ItemMgr;
                Give(server, Ore, 4);

                OpenSystem(SystemType.Reactor);
                ReactorPanel reactor = Opened<ReactorPanel>();
                ItemComposePanel compose = reactor.composePanel.GetComponent<ItemComposePanel>();
                Assert.Equal(Iron, compose.ComposeItemId); // the first recipe
                TestGame.Click(compose.composeBtn);
                // 4 ores − 3 = 1 ore, and 1 iron
                Assert.True(TestGame.Until(() => items.GetItemCount(Iron) == 1 && items.GetItemCount(Ore) == 1));
                Assert.Equal(Iron, Opened<RewardPanel>().GetComponentInChildren<ItemIconInfo>().ItemId);

                TestGame.Click(reactor.decomposeToggle);
                ItemDecomposePanel decompose = reactor.decomposePanel.GetComponent<ItemDecomposePanel>();
                Assert.Equal(Iron, decompose.DecomposeItemId);
                TestGame.Click(decompose.decomposeBtn);
                // the one iron goes back into 2 ores: 1 + 2 = 3, no iron left
                Assert.True(TestGame.Until(() => items.GetItemCount(Iron) == 0 && items.GetItemCount(Ore) == 3));
            });
        }

        // the lottery job: a free gold draw, a paid one, ten soul draws at the operators' discount and the box's
        // special character; the rewards show and reach the bag, and with too little soul the draw is refused
        [Fact]
        public void DrawsWithGoldAndSoulAndTheRewardsReachTheBag()
        {
            Play("lucky", (gameMgr, server) =>
            {
                LotteryMgr lottery = gameMgr.Lottery;
                PlayerBaseInfo player = gameMgr.MainPlayer.PlayerInfo;
                // before the level is raised the lottery is not open
                Assert.Equal(StartLotteryResult.NotOpen, lottery.StartLottery(LotteryType.Gold));
                SetAttribute(server, PlayerAttributeType.Level, Singleton<ConfigManager>.Instance.Lottery.GetConfigById(1).NeedLevel);
                // taken after the level change, as the reference for every cost below
                int gold = player.Gold, soul = player.Soul;

                OpenSystem(SystemType.Lottery); // the Main scene's lottery button opens LotteryPanel
                LotteryPanel lotteryPanel = null;
                Assert.True(TestGame.Until(() => (lotteryPanel = Object.FindObjectOfType<LotteryPanel>()) != null));
                Assert.True(TestGame.Opened(lotteryPanel));
                TestGame.Click(lotteryPanel.btnGold); // the day's first is free
                Assert.True(TestGame.Until(() => lottery.RewardItems.Count == 1 && Singleton<UIManager>.Instance.IsPanelOpend(PanelType.LotteryRewardPanel)));
                // the free draw leaves the gold as it was
                Assert.Equal(gold, player.Gold);
                Assert.True(lottery.NextGoldCD > 0f); // the next free one cools down
                TestGame.Click(lotteryPanel.btnGold);
                // the second draw within the cooldown is paid with GoldCost
                Assert.True(TestGame.Until(() => player.Gold == gold - lottery.GoldCost));

                server.SetLotteryTenDiscount(LotteryType.TenSoul, 5000);
                Assert.True(TestGame.Until(() => lottery.SoulTenDiscountNum == 5000));
                // read only after the discount has arrived, so it is the discounted cost
                int tenCost = lottery.SoulTenCost;
                TestGame.Click(lotteryPanel.btnSoulTen);
                // a soul draw asks for confirmation first
                AlertMessage alert = Object.FindObjectOfType<AlertMessage>();
                Assert.True(TestGame.Opened(alert));
                TestGame.Click(alert.btnYesChoice);
                Assert.True(TestGame.Until(() => lottery.RewardItems.Count == 10 && player.Soul == soul - tenCost));
                LotteryRewardPanel rewardPanel = Opened<LotteryRewardPanel>();
                // the back button is waited for so the rewards are counted only once all ten are
                // shown
                Assert.True(TestGame.Until(() => rewardPanel.backBtn.isEnabled)); // shown one by one
                Assert.Equal(10, rewardPanel.itemGrid.GetComponentsInChildren<CharacterPause>().Length);
                foreach (LotteryRewardItem item in lottery.RewardItems)
                {
                    // at least, since the bag may have held some already or the same item may come
                    // more than once
                    Assert.True(gameMgr.ItemMgr.GetItemCount(item.ItemId) >= item.ItemCount);
                }

                Assert.True(lottery.GoldSpecialRewardStatus);
                int special = Singleton<ConfigManager>.Instance.Lottery.GetConfigById(1).GoldBoxSpecialCharacter;
                TestGame.Click(lotteryPanel.btnSpecial);
                Assert.True(TestGame.Until(() => lottery.LastType == LotteryType.Special && !lottery.GoldSpecialRewardStatus));
                // the special character comes as its soul piece item
                Assert.Equal(Singleton<ConfigManager>.Instance.Character.GetConfigById(special).PiecesId, lottery.RewardItems[0].ItemId);
                TestGame.Click(lotteryPanel.transform.Find("goldPreviewBtn")); // the gold box's characters, the drawn one among them
                CharacterShowPanel preview = null;
                Assert.True(TestGame.Until(() => (preview = Object.FindObjectOfType<CharacterShowPanel>()) != null));
                Assert.True(TestGame.Opened(preview));
                // the first active slot; inactive slots of the grid are skipped
                LotteryCharacterItem shown = System.Array.Find(preview.characterGrid.GetComponentsInChildren<LotteryCharacterItem>(), item => item.gameObject.activeSelf);
                Assert.True(shown.captainIcon.gameObject.activeSelf); // the special character is a captain

                soul = player.Soul; // too little for ten more: a recharge offered, nothing drawn
                TestGame.Click(lotteryPanel.btnSoulTen);
                AlertMessage recharge = Object.FindObjectOfType<AlertMessage>();
                Assert.True(TestGame.Opened(recharge));
                // the refusal offers a recharge instead of drawing
                Assert.Equal(LanUtil.GetLanStr(2103), recharge.labChoice.text);
                Assert.Equal(soul, player.Soul);
            });
        }

        // the system's button in the Main scene
        static void OpenSystem(SystemType system)
        {
            // true includes inactive buttons, so a locked system's button is found and the wait
            // below sees it unlock
            SystemButton button = System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == system);
            Assert.True(TestGame.Until(() => button.gameObject.activeSelf));
            TestGame.Click(button);
        }

        static void SetAttribute(GameServer server, PlayerAttributeType type, int value)
        {
            MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
            server.SetPlayerAttribute(player.PlayerInfo.ServerId, player.PlayerInfo.PlayerName, type, value);
            // returns only once the client shows the value the server set
            Assert.True(TestGame.Until(() => player.GetPlayerAttribute(type) == value));
        }

        // the equipment job: a character's weapon levels up for its gold, its attributes grow with the level; without the gold it is refused
        [Fact]
        public void UpgradesACharactersEquipmentForItsCost()
        {
            Play("smith", (gameMgr, server) =>
            {
                PlayerBaseInfo player = gameMgr.MainPlayer.PlayerInfo;
                SetAttribute(server, PlayerAttributeType.Level, 10); // the equipment opens at level 10
                // the equipment panel opens on the fighting character
                int charId = gameMgr.Mission.FightingCharacter;
                Character character = gameMgr.MainPlayer.GetCharacterById(charId);
                float atk = character.FinalAttributes.atk;
                Assert.True(atk > 0f); // the weapon's

                OpenSystem(SystemType.Equip); // the fighting character's
                EquipUpgradePanel panel = null;
                Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<EquipUpgradePanel>()) != null && TestGame.Opened(panel)));
                Assert.True(panel.btnUpgrade.isEnabled);
                int gold = player.Gold;
                // the price of going from level 1 to 2
                int cost = Singleton<ConfigManager>.Instance.EquipUpgrade.GetUpgradeNeededMoney(1);
                TestGame.Click(panel.btnUpgrade);
                Assert.True(TestGame.Until(() => character.EquipmentList[0].Level == 2));
                Assert.Equal(gold - cost, player.Gold);
                Assert.Equal(2 * atk, character.FinalAttributes.atk);
                Assert.Equal(string.Format(LanUtil.GetLanStr(2419), 2), panel.labNowLevel.text);

                // with no gold the same click is refused
                SetAttribute(server, PlayerAttributeType.Gold, 0);
                TestGame.Click(panel.btnUpgrade);
                // a refusal changes nothing to wait for, so thirty frames give any reply time to
                // arrive before the level is checked
                for (int i = 0; i < 30; i++) PlayerLoop.Update();
                Assert.Equal(2, character.EquipmentList[0].Level);
            });
        }

        // the rules the jobs rest on: what the player lacks is refused, by the managers before asking and by the server when asked anyway
        [Fact]
        public void RefusesWhatThePlayerLacks()
        {
            Play("pauper", (gameMgr, server) =>
            {
                ItemMgr items = gameMgr.ItemMgr;
                Give(server, Ore, 2);
                // no iron in the bag: not a valid item to sell
                Assert.Equal(SellItemResult.InvalidItemId, items.ReqSellItem(Iron, 1));
                // zero is too few, three more than the two ores held
                Assert.Equal(SellItemResult.SellAmountTooSmall, items.ReqSellItem(Ore, 0));
                Assert.Equal(SellItemResult.SellAmountTooLarge, items.ReqSellItem(Ore, 3));

                Assert.False(gameMgr.ReactorMgr.ReqReactor(ReactorType.Compose, Iron, 1)); // three ores make one iron
                // null until the reply arrives; any non-zero return counts as a refusal
                int? refused = null;
                MessageEvent.MessageDelegate onFusion = message => refused = ((ResNuclearFusionMessage)message).ReturnInfo;
                Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
                // subscribed before sending so the reply is not missed, and removed in finally so
                // it does not outlive the test
                protocol.OnResNuclearFusionMessage += onFusion;
                try
                {
                    // sent directly, past ReqReactor's check, so that the server's own refusal is
                    // tested
                    ReqNuclearFusionMessage compose = new ReqNuclearFusionMessage();
                    compose.ParticleId = Iron;
                    compose.OperateType = (byte)ReactorType.Compose;
                    compose.Num = 1;
                    Singleton<UnityNetWork>.Instance.SendMessage(compose);
                    Assert.True(TestGame.Until(() => refused != null));
                    Assert.NotEqual(0, refused.Value);
                    // the refused composition takes no ores
                    Assert.Equal(2, items.GetItemCount(Ore));
                }
                finally
                {
                    protocol.OnResNuclearFusionMessage -= onFusion;
                }

                // equipment: no higher than the player's level; at the breach level the breach items too, then the next stage
                Character character = gameMgr.MainPlayer.GetCharacterById(gameMgr.Mission.FightingCharacter);
                Assert.Equal(EquipUpgradeResult.LevelNotPermit, EquipMgr.IsEquipmentCanUpgrade(character.EquipmentList[0], false));
                SetAttribute(server, PlayerAttributeType.Level, 10);

                // 50 gold, and still a free draw is allowed
                SetAttribute(server, PlayerAttributeType.Gold, 50);
                Assert.Equal(StartLotteryResult.Free, gameMgr.Lottery.CanStartLottery(LotteryType.Gold)); // free draws cost nothing

                // enough gold for every upgrade below, so only the breach item can be lacking
                SetAttribute(server, PlayerAttributeType.Gold, 10000);
                OpenSystem(SystemType.Equip); // the fighting character's weapon
                EquipUpgradePanel panel = null;
                Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<EquipUpgradePanel>()) != null && TestGame.Opened(panel)));
                // levels 2 and 3 bring the weapon to its breach level
                for (int level = 2; level <= 3; level++)
                {
                    TestGame.Click(panel.btnUpgrade);
                    Assert.True(TestGame.Until(() => character.EquipmentList[0].Level == level));
                }
                Assert.True(EquipMgr.IsEquipmentNeedBreach(character.EquipmentList[0]));
                TestGame.Click(panel.btnUpgrade);
                AlertMessage alert = Object.FindObjectOfType<AlertMessage>();
                Assert.True(TestGame.Opened(alert));
                Assert.Equal(LanUtil.GetLanStr(2413), alert.labMessage.text); // the breach item lacks
                // the hint is dismissed before the breach item is given
                TestGame.Click(alert.btnYesHint);
                // the one iron is the breach item here; it is used up, leaving none
                Give(server, Iron, 1);
                TestGame.Click(panel.btnUpgrade);
                // the breach moves the weapon to its next stage
                Assert.True(TestGame.Until(() => character.EquipmentList[0].Stage == 1));
                Assert.Equal(1, character.EquipmentList[0].Stage);
                Assert.Equal(0, items.GetItemCount(Iron));
            });
        }
    }
}
