using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // the hot spring's time-limited buffs as a player has them
    public class SpringTests
    {
        // a bath taken from the hot spring's screen in Main gives its buff for the operators' time; back on the main panel
        // it shows with its time left (the buff HUD, whose tip tells its bonus and time left, and the spring's list),
        // then it runs out: gone, and the player is told
        [Fact]
        public void AHotSpringBathFromItsScreenShowsItsBuffUntilItRunsOut()
        {
            // The buff lasts 60 s, so its running out fits inside the test.
            TestGame.Boot(server => server.SetSpringBuffTime(60), (init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                HotSpringMgr spring = Singleton<GameManager>.Instance.HotSpringMgr;
                SystemButton button = Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true).First(b => b.systemType == SystemType.HotSpring);
                Assert.True(TestGame.Until(() => button.gameObject.activeSelf));
                TestGame.Click(button);
                HotSpringPrePanel panel = null;
                Assert.True(TestGame.Until(() => (panel = Object.FindObjectOfType<HotSpringPrePanel>()) != null));
                Assert.True(TestGame.Opened(panel));
                TestGame.Click(panel.btnNormalSpa);
                // "00:0" means less than ten minutes left, which the 60 s buff shows.
                Assert.True(TestGame.Until(() => spring.HasSpringBuff && panel.labelBuffTime.text.StartsWith("00:0")));
                TestGame.Click(panel.btnHome);

                TimeLimitBuffPanel buffs = null;
                // The template item itself is the shown buff. It is only active in the hierarchy
                // once both the panel and the buff show.
                Assert.True(TestGame.Until(() => (buffs = Object.FindObjectOfType<TimeLimitBuffPanel>()) != null && buffs.templateBuff.gameObject.activeInHierarchy));
                TimeLimitBuff item = buffs.templateBuff;
                Assert.Equal(GameServerState.SpringNormalBuff, item.BuffId);
                Assert.True(Object.FindObjectOfType<SpringBuffPanel>().templateBuff.gameObject.activeSelf);
                TestGame.Click(item);
                BuffTipsPanel tips = null;
                Assert.True(TestGame.Until(() => (tips = Object.FindObjectOfType<BuffTipsPanel>()) != null));
                Assert.True(TestGame.Opened(tips));
                // The tip's description is text 5801 with the 200 bonus filled in.
                Assert.StartsWith(string.Format(LanUtil.GetLanStr(5801), 200), tips.labelDescription.text);
                // The time left parses as a TimeSpan within the 60 s the buff was given.
                Assert.InRange(System.TimeSpan.Parse(tips.labelLeftTime.text).TotalSeconds, 1, 60);

                // The longer wait covers the buff's whole time running out.
                Assert.True(TestGame.Until(() => !spring.HasSpringBuff, 60));
                Assert.False(item.gameObject.activeSelf);
                // The open tip is not closed; it stays on a time left of zero.
                Assert.Equal("00:00:00", tips.labelLeftTime.text);
                AlertMessage alert = Object.FindObjectOfType<AlertMessage>();
                Assert.True(TestGame.Opened(alert));
                Assert.Equal(LanUtil.GetLanStr(4012), alert.labMessage.text);
            });
        }
    }
}
