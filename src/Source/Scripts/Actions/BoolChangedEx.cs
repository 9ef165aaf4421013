/*
 * Watches a Bool variable each frame and, when it differs from the last value seen, sends the true
 * or false event to the chosen target and flags the change in storeResult. The comparison starts
 * from boolInitial, not from the variable's value on entry, so a variable that already differs on
 * entry fires on the first update.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Convert)]
    [Tooltip("Tests if the value of a Bool Variable has changed. Use this to send an event on change, or store a bool that can be used in other operations.")]
    public class BoolChangedEx : FsmStateAction
	{
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        [Tooltip("Initial bool value.")]
        public FsmBool boolInitial;
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("The Bool variable to watch for changes.")]
        public FsmBool boolVariable;
        [Tooltip("Event to send if the variable change to true.")]
        public FsmEvent isTrueEvent;
        [Tooltip("Event to send if the variable change to false.")]
        public FsmEvent isFalseEvent;
        [UIHint(UIHint.Variable)]
        [Tooltip("Set to True if changed.")]
        public FsmBool storeResult;

        private bool previousValue;
		
        public override void Reset()
        {
            eventTarget = null;
            boolInitial = false;
            boolVariable = null;
            isTrueEvent = null;
            isFalseEvent = null;
            storeResult = null;
        }
		
		public override void OnEnter()
		{
            if (boolVariable.IsNone)
			{
				Finish();
				return;
			}

            previousValue = boolInitial.Value;
		}
		
		public override void OnUpdate()
		{
            // storeResult is cleared at the start of each update, so it is true only for the
            // single frame in which a change was detected.
            storeResult.Value = false;
            if (boolVariable.Value != previousValue)
            {
                storeResult.Value = true;
                previousValue = boolVariable.Value;

                var evt = boolVariable.Value ? isTrueEvent : isFalseEvent;
                base.Fsm.Event(eventTarget, evt);
            }
        }
	}
}
