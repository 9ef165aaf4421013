// Stand-in for DOTween's Tween, Tweener, Ease and TweenCallback (DG.Tweening): a tween moves a
// Vector3 value of its target from start to end over its duration, calls OnUpdate each step and
// OnComplete at the end, and is killed then unless SetAutoKill(false) was set.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        /// <summary>
        /// Only Linear exists in this stub, unlike DOTween's Ease, which offers many curves.
        /// </summary>
        Linear,
    }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        /// <summary>
        /// Tweens start linear here, unlike DOTween, whose default ease is OutQuad unless
        /// DOTween.defaultEaseType is changed.
        /// </summary>
        internal Ease ease = Ease.Linear;
        internal bool autoKill = true;
        internal bool isIndependentUpdate = DOTween.defaultTimeScaleIndependent;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool active = true;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;

        protected Tween(float duration)
        {
            this.duration = duration;
            DOTween.Add(this);
        }

        internal abstract bool TargetGone { get; }
        internal abstract void Begin();
        internal abstract void Apply(float position);

        internal void Step(float deltaTime)
        {
            if (TargetGone)
            {
                DoKill(false);
                return;
            }
            if (!isPlaying || isComplete) return;
            if (elapsed == 0f) Begin();
            elapsed = Mathf.Min(elapsed + deltaTime, duration);
            Apply(duration > 0f ? elapsed / duration : 1f);
            if (onUpdate != null) onUpdate();
            if (elapsed >= duration) Complete();
        }

        void Complete()
        {
            isComplete = true;
            isPlaying = false;
            if (onComplete != null) onComplete();
            if (autoKill) DoKill(false);
        }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete && !isComplete)
            {
                if (elapsed == 0f) Begin();
                Apply(1f);
                isComplete = true;
                if (onComplete != null) onComplete();
            }
            active = false;
            DOTween.Remove(this);
        }

        internal static float Evaluate(Ease ease, float position)
        {
            return position; // Ease.Linear
        }
    }

    public sealed class Tweener : Tween
    {
        readonly UnityEngine.Object _target;
        readonly Func<Vector3> _getter;
        readonly Action<Vector3> _setter;
        Vector3 _startValue;
        Vector3 _endValue;
        bool _hasStartValue;

        internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) : base(duration)
        {
            _target = target;
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
        }

        /// <summary>Sets new start and end values (and duration when given) and rewinds the tween without pausing it.</summary>
        public Tweener ChangeValues(Vector3 newStartValue, Vector3 newEndValue, float newDuration = -1f)
        {
            _startValue = newStartValue;
            _endValue = newEndValue;
            _hasStartValue = true;
            if (newDuration > 0f) duration = newDuration;
            elapsed = 0f;
            isComplete = false;
            return this;
        }

        internal override bool TargetGone { get { return !_target; } }

        internal override void Begin()
        {
            if (!_hasStartValue) _startValue = _getter();
            _hasStartValue = true;
        }

        internal override void Apply(float position)
        {
            float t = Evaluate(ease, position);
            _setter(_startValue + (_endValue - _startValue) * t);
        }
    }
}
