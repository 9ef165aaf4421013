/*
 * Consumes a Bool variable as a one-shot trigger. When it is found true, it is reset to false and
 * isTrue is sent to eventTarget; the test runs on entry and, when everyFrame is set, on every
 * update.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Convert)]
    [Tooltip("Sends Events based on the value of a Boolean Variable.")]
    public class BoolTriggerTestEx : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("The Bool variable to test.")]
        public FsmBool boolVariable;
        
        [Tooltip("Event to send if the Bool variable is True.")]
        public FsmEvent isTrue;

        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame;

        public override void Reset()
        {
            eventTarget = null;
            boolVariable = null;
            isTrue = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            if (boolVariable.Value)
            {
                // Because the flag is cleared first, a single true value produces one event rather
                // than one per frame.
                boolVariable.Value = false;
                Fsm.Event(eventTarget, isTrue);
            }

            // Without everyFrame, a false flag on entry ends the action with no event.
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (boolVariable.Value)
            {
                boolVariable.Value = false;
                Fsm.Event(eventTarget, isTrue);
            }
        }
    }
}
