// Stand-in for Anti-Cheat Toolkit's detectors (CodeStage.AntiCheat.Detectors): they detect
// nothing themselves; StartDetection starts a detector with its callback, and Detect() (called by a test or the
// start) plays a detection by calling it. As the toolkit's detectors do, a running detector ignores another
// StartDetection; it runs until the object whose callback it calls is destroyed.
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public static class SpeedHackDetector
    {
        static Action _callback;

        public static void StartDetection(Action callback)
        {
            if (!Detectors.IsRunning(_callback)) _callback = callback;
        }

        public static void Detect()
        {
            if (Detectors.IsRunning(_callback)) _callback();
        }
    }

    public static class ObscuredCheatingDetector
    {
        static Action _callback;

        public static void StartDetection(Action callback)
        {
            if (!Detectors.IsRunning(_callback)) _callback = callback;
        }

        public static void Detect()
        {
            if (Detectors.IsRunning(_callback)) _callback();
        }
    }

    static class Detectors
    {
        // started, and its callback's object (when a Unity object) not destroyed
        public static bool IsRunning(Action callback)
        {
            return callback != null && (!(callback.Target is UnityEngine.Object owner) || owner != null);
        }
    }
}
