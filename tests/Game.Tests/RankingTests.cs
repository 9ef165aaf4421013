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
            return content.GetComponentsInChildren<T>().OrderBy(row => -row.transform.localPosition.y).ToArray();
        }

        // one player reaches the second level (a daily mission's and an achievement's exp); the other, at the first,
        // opens the rankings: level and fight power (equal for both: the level decides) list the first player first;
        // the recharge ranking lists them by what they paid
        [Fact]
        public void RankingsListBothPlayersInTheStandInsOrder()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "leader", "Leader");
                GameManager gameMgr = Singleton<GameManager>.Instance;
                gameMgr.Sign.ReqSignMessage(true);
                Assert.True(PlayerLoop.RunUntil(() => gameMgr.DailyMgr.FinishedDailyMissions.Contains(1), 300));
                gameMgr.DailyMgr.ReqDailyMissionReward(1);
                gameMgr.AchievementMgr.ReqAchievementRewardMsg(1);
                Assert.True(PlayerLoop.RunUntil(() => gameMgr.MainPlayer.PlayerInfo.PlayerLevel == 2, 300));
                login = TestGame.Logout();

                TestGame.EnterMainAsNewPlayer(login, "follower", "Follower");
                SystemButton button = Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>().First(b => b.systemType == SystemType.Ranking);
                TestGame.Click(button);
                RankingPanel ranking = null;
                Assert.True(PlayerLoop.RunUntil(() => (ranking = Object.FindObjectOfType<RankingPanel>()) != null, 300));
                Assert.True(TestGame.Opened(ranking));

                PlayerPowerRankPanel power = ranking.playerPowerPanel.GetComponent<PlayerPowerRankPanel>(); // the first tab
                Assert.True(TestGame.Opened(power));
                Assert.Equal(new[] { "Leader VIP0", "Follower VIP0" }, Rows<PlayerPowerRankItem>(power.rankContent).Select(row => row.playerNameAndVipLab.text));
                Assert.Equal(2, gameMgr.CharacterRankMgr.CurSelfPlayerPowerRank);

                TestGame.Click(ranking.playerLevelToggle);
                PlayerLevelRankPanel level = ranking.playerLevelPanel.GetComponent<PlayerLevelRankPanel>();
                Assert.True(TestGame.Opened(level));
                Assert.Equal(new[] { "Leader VIP0", "Follower VIP0" }, Rows<PlayerLevelRankItem>(level.rankContent).Select(row => row.playerNameAndVipLab.text));
                Assert.Equal(new[] { "Lv.2", "Lv.1" }, Rows<PlayerLevelRankItem>(level.rankContent).Select(row => row.levelLab.text));
                Assert.Equal("Follower VIP0", level.selfRankInfo.playerNameAndVipLab.text);

                // each character's best player: the character both start with is the leader's
                TestGame.Click(ranking.characterPowerToggle);
                CharacterPowerRankPanel characterPower = ranking.characterPowerPanel.GetComponent<CharacterPowerRankPanel>();
                Assert.True(TestGame.Opened(characterPower));
                CharacterPowerRankItem[] characters = Rows<CharacterPowerRankItem>(characterPower.rankContent);
                Assert.Equal(3, characters.Length); // the ranked characters of the ranking setting
                Assert.Equal("Leader VIP0", characters[0].playerNameAndVipLab.text);

                // no battles, no gangs on the stand-in: the characters are listed without wins, no gang ranks
                TestGame.Click(ranking.characterWinToggle);
                CharacterWinRankPanel wins = ranking.characterWinPanel.GetComponent<CharacterWinRankPanel>();
                Assert.True(TestGame.Opened(wins));
                Assert.Equal(new[] { 1001, 1002, 1003 }, gameMgr.CharacterRankMgr.CharacterWinList.Select(rank => rank.CharacterId));
                Assert.Equal(3, Rows<CharacterWinRankItem>(wins.rankContent).Length);
                TestGame.Click(ranking.gangBattleToggle);
                GangBattleRankPanel gangs = ranking.gangBattlePanel.GetComponent<GangBattleRankPanel>();
                Assert.True(TestGame.Opened(gangs));
                Assert.True(gangs.noContentObj.activeSelf);
                ranking.ClosePanel();

                // the recharge ranking of the day: both paid (the test marks their payments paid), the leader more
                int serverId = Singleton<LoginManager>.Instance.CurServer.id;
                server.Recharge(serverId, "Follower", 300);
                server.Recharge(serverId, "Leader", 600);
                Assert.True(PlayerLoop.RunUntil(() => gameMgr.MainPlayer.PlayerInfo.Charge == 300, 300));
                TestGame.Click(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>().First(b => b.systemType == SystemType.RechargeRank));
                RechargeRankPanel recharge = null;
                Assert.True(PlayerLoop.RunUntil(() => (recharge = Object.FindObjectOfType<RechargeRankPanel>()) != null, 300));
                Assert.True(TestGame.Opened(recharge));
                RechargeRankMgr rechargeRank = gameMgr.RechargeRankMgr;
                Assert.True(PlayerLoop.RunUntil(() => rechargeRank.GetRankListByTypeAndShowType(RechargeRankMgr.RankType.Recharge, RechargeRankMgr.ShowType.OneDay) != null, 300));
                Assert.Equal(2, rechargeRank.GetRankListByTypeAndShowType(RechargeRankMgr.RankType.Recharge, RechargeRankMgr.ShowType.OneDay).MyRank);
                TestGame.Click(recharge.RankContentBtn);
                RechargeRankListItem list = recharge.rankListOpenClose.GetComponent<RechargeRankListItem>();
                Assert.True(TestGame.Opened(list));
                Assert.Equal(new[] { "Leader", "Follower" }, Rows<RechargeRankItem>(list.rankContent).Select(row => row.labelPlayerName.text));
                TestGame.Logout(); // leaves the game as a player does, so nothing of it runs on
            });
        }
    }
}
