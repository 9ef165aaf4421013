// Stand-in for Anti-Cheat Toolkit's detectors (CodeStage.AntiCheat.Detectors): they detect
// nothing themselves; StartDetection keeps the callback and Detect() (called by a test or the
// start) plays a detection by calling it.
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public static class SpeedHackDetector
    {
        static Action _callback;

        public static void StartDetection(Action callback) { _callback = callback; }

        public static void Detect()
        {
            if (_callback != null) _callback();
        }
    }

    public static class ObscuredCheatingDetector
    {
        static Action _callback;

        public static void StartDetection(Action callback) { _callback = callback; }

        public static void Detect()
        {
            if (_callback != null) _callback();
        }
    }
}
