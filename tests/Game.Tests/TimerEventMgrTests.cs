/*
 * Drives the shared TimerEventMgr singleton by stepping PlayerLoop.Update by hand and checks,
 * through callbacks that record into locals, that events fire in due-time order, that a repeating
 * event fires its count and then completes once, and that cancelled events never fire.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // the game's TimerEventMgr fires its events on the frame loop
    public class TimerEventMgrTests
    {
        /// <summary>
        /// Steps a fixed number of frames with no stop condition, so the test also sees that
        /// nothing extra fires afterwards.
        /// </summary>
        static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) PlayerLoop.Update();
        }

        [Fact]
        public void EventsFireInTimeOrder()
        {
            TimerEventMgr mgr = Singleton<TimerEventMgr>.Instance;
            List<string> fired = new List<string>();

            // 0.01 and 0.02 fall due within the same frame, added in reverse order
            mgr.Add(0.3f, () => fired.Add("0.3"), TimeType.Unscaled);
            mgr.Add(0.02f, () => fired.Add("0.02"), TimeType.Unscaled);
            mgr.Add(0.2f, () => fired.Add("0.2"), TimeType.Unscaled);
            mgr.Add(0.01f, () => fired.Add("0.01"), TimeType.Unscaled);

            Assert.True(PlayerLoop.RunUntil(() => fired.Count == 4, 60));
            // The events were added as 0.3, 0.02, 0.2, 0.01, so firing in insertion order would
            // fail here.
            Assert.Equal(new[] { "0.01", "0.02", "0.2", "0.3" }, fired);
        }

        [Fact]
        public void RepeatingEventFiresItsCountThenCompletes()
        {
            int fired = 0;
            int completed = 0;
            float firstTime = -1f, lastTime = -1f;

            // A delay of 0 with a count of 3 and an interval of 0.2 means one firing at once, two
            // more 0.2 apart, then the completion callback.
            Singleton<TimerEventMgr>.Instance.Add(0f, () =>
            {
                fired++;
                if (firstTime < 0f) firstTime = Time.unscaledTime;
                lastTime = Time.unscaledTime;
            }, () => completed++, 3, 0.2f, TimeType.Unscaled);
            RunFrames(60);

            Assert.Equal(3, fired);
            Assert.Equal(1, completed);
            // Two gaps of 0.2 make 0.4 between the first and last firing. The upper bound allows
            // one frame step of lateness, and the lower bound a float rounding margin.
            Assert.InRange(lastTime - firstTime, 0.4f - 0.001f, 0.4f + PlayerLoop.FrameStep);
        }

        [Fact]
        public void CancelledEventNeverFires()
        {
            TimerEventMgr mgr = TimerEventMgr.Instance;
            bool cancelledFired = false, cancelledInFrameFired = false;

            TimerEvent cancelled = mgr.Add(0.1f, () => cancelledFired = true, TimeType.Unscaled);
            // This event is cancelled before any frame runs.
            mgr.Cancel(cancelled);

            // both fall due in the same frame; the earlier one cancels the later one
            TimerEvent later = mgr.Add(0.02f, () => cancelledInFrameFired = true, TimeType.Unscaled);
            mgr.Add(0.01f, () => later.Cancel(), TimeType.Unscaled);

            RunFrames(30);

            Assert.False(cancelledFired);
            Assert.False(cancelledInFrameFired);
        }
    }
}
