// Stand-in for DOTween's DOTween class (DG.Tweening): holds the defaults the game sets and runs
// the live tweens each frame from a hidden component on the engine stand-in's frame loop.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static bool defaultRecyclable;
        public static bool defaultTimeScaleIndependent;

        static readonly List<Tween> _tweens = new List<Tween>();
        static DOTweenComponent _component;

        internal static void Add(Tween tween)
        {
            _tweens.Add(tween);
            if (_component) return;
            GameObject go = new GameObject("[DOTween]");
            go.hideFlags = HideFlags.HideAndDontSave;
            Object.DontDestroyOnLoad(go);
            _component = go.AddComponent<DOTweenComponent>();
        }

        internal static void Remove(Tween tween) { _tweens.Remove(tween); }

        internal static void Update()
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.active) tween.Step(tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The hidden object's component that advances the tweens in Unity's Update.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Update(); }
    }
}
