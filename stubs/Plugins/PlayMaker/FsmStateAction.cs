// Stand-in for PlayMaker's FsmStateAction and ComponentAction<T> (HutongGames.PlayMaker): the base
// of the game's actions; the Fsm that owns the action calls OnEnter, OnUpdate, OnFixedUpdate and
// OnExit, and Finish() marks the action done for the active state.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; internal set; }
        public GameObject Owner { get { return Fsm != null ? Fsm.Owner : null; } }
        public bool Finished { get; internal set; }

        public virtual void Reset() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnExit() { }

        public void Finish() { Finished = true; }

        public void LogWarning(string text) { Debug.LogWarning(text); }
    }
}

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>An action that works on a component of a GameObject, cached by UpdateCache.</summary>
    public abstract class ComponentAction<T> : FsmStateAction where T : Component
    {
        protected GameObject cachedGameObject;
        protected T cachedComponent;

        protected Rigidbody2D rigidbody2d { get { return cachedComponent as Rigidbody2D; } }

        protected bool UpdateCache(GameObject go)
        {
            if (go == null) return false;
            if (cachedComponent == null || cachedGameObject != go)
            {
                cachedGameObject = go;
                cachedComponent = go.GetComponent<T>();
            }
            return cachedComponent != null;
        }
    }
}
