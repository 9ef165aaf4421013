/*
 * Treats a Bool variable as a one-shot trigger. Whenever it is found true, it is set back to false
 * and isTrue is sent to this FSM; the check runs on entry and, with everyFrame, on each update.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Convert)]
    [Tooltip("Sends Events based on the value of a Boolean Variable.")]
    public class BoolTriggerTest : FsmStateAction
    {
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
            boolVariable = null;
            isTrue = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            if (boolVariable.Value)
            {
                // Clearing the flag before sending means one setting of the flag yields one event,
                // not one per polled frame.
                boolVariable.Value = false;

                Fsm.Event(isTrue);
            }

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

                Fsm.Event(isTrue);
            }
        }
    }
}
