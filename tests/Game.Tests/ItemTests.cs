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

        const string UIRoot = "UI Root Items";

        // a new player in the Main scene; the job's screens (CreatePanel) go under a UI root there, which goes at the end
        static void Play(string name, System.Action<GameManager, GameServer> job)
        {
            TestGame.Boot((init, login, server) =>
            {
                try
                {
                    TestGame.EnterMainAsNewPlayer(login, name, name);
                    job(Singleton<GameManager>.Instance, server);
                }
                finally
                {
                    GameObject root = GameObject.Find(UIRoot);
                    if (root != null) Object.DestroyImmediate(root);
                }
            });
        }

        static T CreatePanel<T>() where T : Component
        {
            GameObject root = GameObject.Find(UIRoot) ?? new GameObject(UIRoot);
            T panel = Object.Instantiate(Resources.Load<T>(typeof(T).Name), root.transform);
            PlayerLoop.Update(); // it starts closed
            return panel;
        }

        static void Give(GameServer server, int itemId, int count)
        {
            ItemMgr itemMgr = Singleton<GameManager>.Instance.ItemMgr;
            int before = itemMgr.GetItemCount(itemId);
            Assert.True(server.GiveItems(Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId, itemId, count));
            Assert.True(PlayerLoop.RunUntil(() => itemMgr.GetItemCount(itemId) == before + count, 300));
        }

        // the bag job: the bag lists the items of the chosen type, an item's tip offers it for sale, the sale takes it for gold
        [Fact]
        public void TheBagListsItemsByTypeAndSellsOne()
        {
            Play("bagger", (gameMgr, server) =>
            {
                BagPanel bag = CreatePanel<BagPanel>();
                SellItemTips tips = CreatePanel<SellItemTips>();
                SellItemPanel sell = CreatePanel<SellItemPanel>();
                Give(server, Piece, 3);
                Give(server, Ore, 4);
                Give(server, Iron, 1);

                Assert.True(Singleton<UIManager>.Instance.OpenPanel(PanelType.BagPanel));
                Assert.True(TestGame.Opened(bag));
                Assert.Equal(0, bag.wrapItemGroup.MaxIndex); // one row of soul pieces
                bag.soulChipToggle.value = false;
                bag.breachToggle.value = true;
                Assert.Equal(2, gameMgr.ItemMgr.GetItemListByType(ItemBaseType.Strengthen).Count);

                ItemIconInfo.ShowTipsPanel(ItemTipsType.BagItemTips, Ore); // a bag item's click
                Assert.True(TestGame.Opened(tips));
                Assert.Equal("5", tips.sellPriceLable.text);
                TestGame.Click(tips.sellBtn);
                Assert.True(TestGame.Opened(sell));
                TestGame.Click(sell.btnAdd);
                Assert.Equal("10", sell.labTotalPrice.text);
                int gold = gameMgr.MainPlayer.PlayerInfo.Gold;
                TestGame.Click(sell.btnSell);
                Assert.True(PlayerLoop.RunUntil(() => gameMgr.ItemMgr.GetItemCount(Ore) == 2, 300));
                Assert.True(PlayerLoop.RunUntil(() => gameMgr.MainPlayer.PlayerInfo.Gold == gold + 10, 300));
                Assert.True(PlayerLoop.RunUntil(() => !tips.GetComponent<OpenClosePanel>().IsOpened, 300)); // the tip closes with the sale
            });
        }
    }
}
