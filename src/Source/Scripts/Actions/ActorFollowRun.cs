/*
 * Keeps the state running while the owner's ActorFollow reports the chosen period, and finishes
 * the action once it reports anything else or when the component cannot be found.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI"), Tooltip("ActorFollowRun")]
    public class ActorFollowRun : FsmStateAction
    {
        public FollowState period;

        private ActorFollow _follow;

        public override void Reset()
        {

        }

        public override void OnUpdate()
        {
            if (_follow.State == period)
            {
                return;
            }

            Finish();
        }

        public override void OnEnter()
        {
            // The component is looked up once and cached, so later entries reuse it.
            if (_follow == null)
            {
                _follow = Owner.GetComponent<ActorFollow>();
                if (_follow == null)
                {
                    if (Global.DEBUG)
                    {
                        LogWarning("ActorFollow not found!");
                    }
                    Finish();
                    return;
                }
            }
            
            if (_follow.State != period)
            {
                Finish();
            }
        }
    }
}
