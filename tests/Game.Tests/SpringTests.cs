using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the hot spring's time-limited buffs as a player has them
    public class SpringTests
    {
        // a bath taken in the first level gives its buff for the operators' time; the Main scene shows it with its time
        // left (the buff HUD and the spring's list, the spring's bubble quiet), then it runs out: gone, and the player is told
        [Fact]
        public void AHotSpringBuffShowsInTheMainSceneWithItsTimeLeftAndRunsOut()
        {
            TestGame.Boot(server => server.SetSpringBuffTime(60), (init, login, server) =>
            {
                TestGame.CreateNewPlayer(login, "linfeng", "LinFeng");
                HotSpringMgr spring = Singleton<GameManager>.Instance.HotSpringMgr;
                Assert.True(TestGame.Until(() => spring.IsHotSpringOpen));
                Assert.False(spring.HasSpringBuff);
                spring.ReqSpring(BuffSystemType.NormalSpaBuff);
                Assert.True(TestGame.Until(() => spring.HasSpringBuff));
                TestGame.LeaveFirstLevel();

                TimeLimitBuff item = Object.FindObjectOfType<TimeLimitBuffPanel>().templateBuff;
                Assert.True(item.gameObject.activeInHierarchy);
                Assert.Equal(GameServerState.SpringNormalBuff, item.BuffId);
                BuffInfo buff = Singleton<GameManager>.Instance.BuffMgr.GetTimeLimitBuffById(item.BuffId);
                float left = GlobalBuffManager.GetBuffLeftTime(buff);
                Assert.InRange(left, 1f, 60f);
                Assert.True(Object.FindObjectOfType<SpringBuffPanel>().templateBuff.gameObject.activeSelf);
                Assert.False(Object.FindObjectOfType<MainSceneBubble>().bubbleTween.gameObject.activeSelf);

                Assert.True(TestGame.Until(() => !spring.HasSpringBuff, 60));
                Assert.False(item.gameObject.activeSelf);
                Assert.Equal(0f, GlobalBuffManager.GetBuffLeftTime(buff));
                AlertMessage alert = Object.FindObjectOfType<AlertMessage>();
                Assert.True(TestGame.Opened(alert));
                Assert.Equal(LanUtil.GetLanStr(4012), alert.labMessage.text);
            });
        }
    }
}
