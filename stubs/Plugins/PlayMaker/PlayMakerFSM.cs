// Stand-in for PlayMaker's PlayMakerFSM component: holds one Fsm, starts it in its start state
// before the first Update and runs its actions each frame while the component is enabled.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    public Fsm fsm = new Fsm();

    public Fsm Fsm { get { return fsm; } }
    public string FsmName { get { return fsm.Name; } }
    public string ActiveStateName { get { return fsm.ActiveStateName; } }
    public FsmVariables FsmVariables { get { return fsm.Variables; } }

    void Start()
    {
        fsm.Init(this);
        fsm.Start();
    }

    void Update() { fsm.Update(); }

    void FixedUpdate() { fsm.FixedUpdate(); }
}
