/*
 * Sends isTrue or isFalse to eventTarget according to the Bool variable, once on entry and, when
 * everyFrame is set, on every update for as long as the state stays active.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Convert)]
    [Tooltip("Sends Events based on the value of a Boolean Variable.")]
    public class BoolTestV2 : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("The Bool variable to test.")]
        public FsmBool boolVariable;		

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;		

        [Tooltip("Event to send if the Bool variable is True.")]
        public FsmEvent isTrue;

        [Tooltip("Event to send if the Bool variable is False.")]
        public FsmEvent isFalse;
		
        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame;

        public override void Reset()
        {
            boolVariable = null;
            eventTarget = null;
            isTrue = null;
            isFalse = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            Fsm.Event(eventTarget, boolVariable.Value ? isTrue : isFalse);

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            // This fires on every update, not only when the value changes, so the chosen event is
            // sent again each frame while the state runs.
            Fsm.Event(eventTarget, boolVariable.Value ? isTrue : isFalse);
        }
    }
}
