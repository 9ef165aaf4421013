/*
 * Performs an AI dash on the owner's Rigidbody2D. On entry it turns the actor toward the target x
 * and starts its dash state, and the first physics step adds a velocity change along
 * dashDirection, mirrored horizontally by facing. Each later step counts time and finishes with
 * result set to true once dashDelay passes, or once the body has nearly stopped after
 * minDashDelay; exit zeroes the velocity.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI"), Tooltip("Simple dash action")]
    public class DashAction : ComponentAction<Rigidbody2D>
    {
        /// <summary>
        /// This is compared against the squared speed, so the body counts as stopped below a speed
        /// of about 0.032.
        /// </summary>
        private const float EPSILON = 0.001f; //定义一个足够小的正数
        
        public FsmFloat dashDirection;

        public FsmFloat dashForce;

        public FsmFloat dashDelay;

        public FsmFloat minDashDelay;

        private float _dashTime;

        [RequiredField, UIHint(UIHint.Variable), Tooltip("Dash Target")]
        public FsmFloat target;

        /// <summary>
        /// 目标以外的位置
        /// </summary>
        [RequiredField, UIHint(UIHint.Variable), Tooltip("Old pos")]
        public FsmFloat oldPos;
        
        [ActionSection ("Results")]
        [RequiredField, UIHint (UIHint.Variable), Tooltip ("Is finished")]
        public FsmBool result;

        private ActorBasicState _actorBasicState;

        /// <summary>
        /// Ensures that DoDash runs only on the first non-kinematic physics step after entry.
        /// </summary>
        private bool _isApplied;

        public override void Reset()
        {
            dashDirection = 0;
            dashForce = 500;
            dashDelay = 0.5f;
            minDashDelay = 0.15f;
            target = null;
            oldPos = null;
            result = null;
        }

        public override void OnEnter()
        {
            if (_actorBasicState == null)
            {
                _actorBasicState = Owner.GetComponent<ActorBasicState>();
                UpdateCache(Owner);
            }
            
            if (_actorBasicState == null || _actorBasicState.Orienter == null || rigidbody2d == null)
            {
                LogWarning ("Actor components not bound properly!");
                Finish ();
                return;
            }
            
            result.Value = false;
            _isApplied = false;
            
            //调整AI朝向
            FixOrientation();
            
            var dir = _actorBasicState.Orienter.IsFacingRight ? MoveDirection.Right : MoveDirection.Left;
            _actorBasicState.Dash(dir);
        }

        private void FixOrientation()
        {
            // A non-zero oldPos is used once as the reference x and then cleared, while zero means
            // the actor's current x is used. For example, a target of 5 and an x of 8 give 5 - 8 <
            // 0, so the actor faces left.
            float t = oldPos.Value;
            if (t != 0) oldPos.Value = 0;
            else t = _actorBasicState.CachedTransform.position.x;
            var isFacingRight = target.Value - t > 0;
            _actorBasicState.Orienter.IsFacingRight = isFacingRight;
        }
        
        private void DoDash()
        {
            _dashTime = 0;

            var rad = Mathf.Deg2Rad * dashDirection.Value;
            var dirX = Mathf.Cos(rad);
            var dirY = Mathf.Sin(rad);
            var v2 = new Vector2(dirX, dirY);
            v2.x *= _actorBasicState.Orienter.IsFacingRight ? 1.0f : -1.0f;
            
            var force2 = v2 * dashForce.Value;
            // Force divided by mass, multiplied by the time step, is the velocity that one step of
            // that force adds; a force of 500, a mass of 2 and a step of 0.02 give 5.
            rigidbody2d.velocity += (force2 / rigidbody2d.mass) * TimeManager.RealFixedDeltaTime;
        }

        public override void OnFixedUpdate()
        {
            // While the body is kinematic, neither the dash nor the timer runs, so the action
            // cannot finish.
            if (rigidbody2d.isKinematic)
            {
                return;
            }
            
            if (!_isApplied)
            {
                DoDash();
                _isApplied = true;
            }
            
            _dashTime += Time.deltaTime;
            if (_dashTime > dashDelay.Value || 
                (rigidbody2d.velocity.sqrMagnitude < EPSILON && _dashTime > minDashDelay.Value))
            {
                result.Value = true;
                Finish ();
            }
        }
        
        public override void OnExit()
        {
            rigidbody2d.velocity = Vector2.zero;
        }
    }
}
