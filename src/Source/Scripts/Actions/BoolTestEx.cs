/*
 * Sends successEvent to eventTarget and finishes once the Bool variable equals isTrue. The test
 * runs on entry and, when everyFrame is set, on each update until it matches.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Convert)]
	[Tooltip("Sends Events based on the value of a Boolean Variable.")]
	public class BoolTestEx : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		[Tooltip("The Bool variable to test.")]
		public FsmBool boolVariable;		

		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;		
		
		[Tooltip("Event to send if the Bool variable is True.")]
		public FsmEvent successEvent;

		/// <summary>
		/// The value the variable must equal for the event to fire; Reset sets it to true.
		/// </summary>
		public bool isTrue;
		
		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;

        public override void Reset()
		{
			boolVariable = null;
			eventTarget = null;
			successEvent = null;
			isTrue = true;
			everyFrame = false;
		}
		
		public override void OnEnter()
		{
			if (boolVariable.Value == isTrue)
			{
				Fsm.Event(eventTarget, successEvent);
				Finish();
			}
			else if (!everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			if (boolVariable.Value == isTrue)
			{
                Fsm.Event(eventTarget, successEvent);
				Finish();
			}
		}
	}
}
