// Stand-in for PlayMaker's state machine (HutongGames.PlayMaker): states hold actions and
// transitions; entering a state calls the actions' OnEnter, each frame the unfinished actions get
// OnUpdate, Fsm.Event follows the active state's transition for that event (leaving the old
// state with OnExit), and when all actions of a state have finished the FINISHED event is sent.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmTransition
    {
        public FsmEvent fsmEvent;
        public string toState;
    }

    [Serializable]
    public class FsmState
    {
        public string name;
        public FsmStateAction[] actions = new FsmStateAction[0];
        public FsmTransition[] transitions = new FsmTransition[0];

        public string Name { get { return name; } }
    }

    [Serializable]
    public class Fsm
    {
        const string FinishedEvent = "FINISHED";

        public string name = "FSM";
        public string startState;
        public FsmState[] states = new FsmState[0];
        public FsmVariables variables = new FsmVariables();

        PlayMakerFSM _component;
        FsmState _activeState;

        public string Name { get { return name; } }
        public FsmVariables Variables { get { return variables; } }
        public GameObject Owner { get { return _component != null ? _component.gameObject : null; } }
        public string ActiveStateName { get { return _activeState != null ? _activeState.name : string.Empty; } }

        internal void Init(PlayMakerFSM component)
        {
            _component = component;
            foreach (FsmState state in states)
            {
                foreach (FsmStateAction action in state.actions) action.Fsm = this;
            }
        }

        internal void Start()
        {
            SwitchState(GetState(startState));
        }

        internal void Update()
        {
            FsmState state = _activeState;
            if (state == null) return;
            foreach (FsmStateAction action in state.actions)
            {
                if (!action.Finished) action.OnUpdate();
                if (_activeState != state) return;
            }
            CheckFinished(state);
        }

        internal void FixedUpdate()
        {
            FsmState state = _activeState;
            if (state == null) return;
            foreach (FsmStateAction action in state.actions)
            {
                if (!action.Finished) action.OnFixedUpdate();
                if (_activeState != state) return;
            }
            CheckFinished(state);
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null) Raise(fsmEvent.Name);
        }

        public void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent)
        {
            if (eventTarget == null || eventTarget.target == FsmEventTarget.EventTarget.Self)
            {
                Event(fsmEvent);
                return;
            }
            if (eventTarget.gameObject == null) return;
            foreach (PlayMakerFSM fsm in eventTarget.gameObject.GetComponents<PlayMakerFSM>()) fsm.Fsm.Event(fsmEvent);
        }

        /// <summary>
        /// Only the active state's own transitions are searched. PlayMaker also has global
        /// transitions that fire from any state, and this stub has none, so an event with no
        /// transition on the active state is dropped here.
        /// </summary>
        void Raise(string eventName)
        {
            if (_activeState == null) return;
            foreach (FsmTransition transition in _activeState.transitions)
            {
                if (transition.fsmEvent != null && transition.fsmEvent.Name == eventName)
                {
                    SwitchState(GetState(transition.toState));
                    return;
                }
            }
        }

        FsmState GetState(string stateName)
        {
            return Array.Find(states, s => s.name == stateName);
        }

        void SwitchState(FsmState state)
        {
            if (_activeState != null)
            {
                foreach (FsmStateAction action in _activeState.actions) action.OnExit();
            }
            _activeState = state;
            if (state == null) return;
            foreach (FsmStateAction action in state.actions) action.Finished = false;
            foreach (FsmStateAction action in state.actions)
            {
                action.OnEnter();
                if (_activeState != state) return;
            }
            CheckFinished(state);
        }

        void CheckFinished(FsmState state)
        {
            if (Array.TrueForAll(state.actions, a => a.Finished)) Raise(FinishedEvent);
        }
    }
}
