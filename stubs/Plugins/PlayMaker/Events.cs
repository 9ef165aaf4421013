// Stand-in for PlayMaker's events (HutongGames.PlayMaker): an FsmEvent is a name that a state's
// transitions listen for; an FsmEventTarget says which FSMs Fsm.Event sends it to.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmEvent
    {
        public string name;

        FsmEvent() { }
        public FsmEvent(string name) { this.name = name; }

        public string Name { get { return name; } }
    }

    [Serializable]
    public class FsmEventTarget
    {
        public enum EventTarget
        {
            Self,
            GameObject,
        }

        public EventTarget target;
        /// <summary>With EventTarget.GameObject: every PlayMakerFSM on this object gets the event.</summary>
        public GameObject gameObject;
    }
}
