/*
 * Moves this object after an attached actor's follow point and keeps its facing and sprite sorting
 * layer in line with that actor. SetActor binds the leader and attach point, releasing any earlier
 * binding first. LateUpdate then calls DoMove each frame, which either stops inside a small radius
 * or drives one reusable DOTween tween toward the point. The tween's update and complete callbacks
 * put State back to Idle once arrival has been flagged, and each State change raises
 * StateChangedEvent when it has subscribers. Preview mode holds the follower idle and skips
 * movement.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class ActorFollow : ActorState
{
    public Ease activityRollEase = Ease.Linear;

    /// <summary>
    /// Raised from the State setter only when the value actually changes.
    /// </summary>
    public event Callback<FollowState> StateChangedEvent;
    /// <summary>
    /// DoMove sets this when the follower is within range and clears it while moving; OnComplete
    /// does nothing while it is false.
    /// </summary>
    private bool _isCompelete = true;
    public Transform knifepos;
    private bool isPreview;
    public ActorFollowType type;

    private FollowState _state;

    private int _knifeId;
    private ActorState _actor;
    private ActorAttachPoint _point;
    private ActorOrienter _actorOrienter;
    private Tweener _activityTweener;

    private Transform _cacheTransform;

    /// <summary>
    /// Backed by _petActor, which only the ActorBasicState overload of SetActor assigns.
    /// </summary>
    public ActorBasicState Actor { set { _petActor = value; } get { return _petActor; } }

    /// <summary>
    /// 跟随类型
    /// </summary>
    public ActorFollowType Type { get { return this.type; } set { this.type = value; } }

    public int KnifeId { get { return _knifeId; } set { _knifeId = value; } }

    public FollowState State
    {
        get { return _state; }
        // Assigning the current value returns early, so listeners see each transition once.
        // Entering Idle also clears _inAttack so that SetAttackState can take effect again.
        set
        {
            if (_state == value)
                return;
            _state = value;
            if (_state == FollowState.Idle)
                _inAttack = false;
            if (StateChangedEvent != null)
                StateChangedEvent(_state);
        }
    }

    public bool IsPreview { get { return isPreview; } set { isPreview = value; } }


    /// <summary>
    /// Squared distance threshold: 0.2 stops the follower within about 0.447 units of the target.
    /// </summary>
    public float _sqrMagnitude = 0.2f;
    /// <summary>
    /// Length in seconds of each move tween toward the target.
    /// </summary>
    private float _duration = 0.35f;
    private Vector3 _lastPostion = Vector3.zero;

    bool _isStop = false;
    int _paramID = 0;

    private void Awake()
    {
        _cacheTransform = this.transform;
        _actorOrienter = transform.GetComponent<ActorOrienter>();


        State = FollowState.Idle;
    }

    private void OnEnable()
    {
    }


    /// <summary>
    /// Only the first call after the follower returns to Idle changes State; later calls are
    /// ignored until the State setter clears _inAttack.
    /// </summary>
    public void SetAttackState(FollowState state)
    {
        if (_inAttack)
            return;

        State = state;
        _inAttack = true;
    }
    private bool _inAttack = false;

    public void SetActor(ActorBasicStateLite actorLite, ActorAttachPoint point)
    {
        // Copies the attach point's sprite sorting layer only when it is one of the two camp
        // layers; any other layer name leaves this renderer unchanged.
        if (point.BaseTransform.GetComponent<SpriteRenderer>() != null && _cacheTransform.GetComponent<SpriteRenderer>() != null)
        {
            if (point.BaseTransform.GetComponent<SpriteRenderer>().sortingLayerName == "Player")
                _cacheTransform.GetComponent<SpriteRenderer>().sortingLayerName = "Player";
            else if (point.BaseTransform.GetComponent<SpriteRenderer>().sortingLayerName == "Enemy")
                _cacheTransform.GetComponent<SpriteRenderer>().sortingLayerName = "Enemy";
        }

        // The previous binding is released before the null check, so passing a null actor detaches
        // the follower.
        if (_actor != null)
        {
            UnInit();
        }

        if (actorLite == null)
            return;

        _actor = actorLite;
        _point = point;

        //set facing left or right
        _actorOrienter.IsFacingRight = _actor.Orienter.IsFacingRight;

        _isFaceRight = _actor.Orienter.IsFacingRight;
    }

    public void SetActor(ActorBasicState actor, ActorAttachPoint point)
    {
        if (_actor != null)
        {
            UnInit();
        }

        if (actor == null)
            return;

        _petActor = actor;

        _actor = actor;
        _point = point;

        //set facing left or right
        _isFaceRight = _actor.Orienter.IsFacingRight;


        // The actor's camp picks the sorting layer; a camp other than Player or Enemy leaves the
        // layer as it is.
        if (actor.Attack.Camp == Camp.Player)
        {
            if (_cacheTransform.GetComponent<SpriteRenderer>() != null)
            {
                _cacheTransform.GetComponent<SpriteRenderer>().sortingLayerName = "Player";
            }
        }
        else if (actor.Attack.Camp == Camp.Enemy)
        {
            if (_cacheTransform.GetComponent<SpriteRenderer>() != null)
            {
                _cacheTransform.GetComponent<SpriteRenderer>().sortingLayerName = "Enemy";
            }
        }
        // Only the Follow type hands the actor on to the KnifeAttack component, which must then be
        // present on this object.
        if (type == ActorFollowType.Follow)
        {
            GetComponent<KnifeAttack>().SetActor(actor, type);
        }
        _actorOrienter.IsFacingRight = _actor.Orienter.IsFacingRight;
    }

    private void UnInit()
    {
        //release the action
        if (_actor != null)
        {
            _actor = null;
        }
        // Killing and clearing the tween makes the next DoMove build a new one instead of reusing
        // one aimed at the old actor.
        if (_activityTweener != null)
        {
            _activityTweener.Kill();
            _activityTweener = null;
        }
    }

    private float timer;

    private void Update()
    {
        if (_isNeedMove)
        {
            // Unscaled time keeps the check at the same real-time rate when timeScale changes.
            // Subtracting the interval keeps the remainder: with 0.07 s frames the check runs on
            // the second frame and 0.04 s carries over.
            timer += Time.unscaledDeltaTime;
            if (timer > petCheckTimer)
            {
                CheckFace();
                timer -= petCheckTimer;
            }
        }
        else
        {
            timer = 0;
        }
    }

    private float petCheckTimer = 0.1f;
    private void CheckFace()
    {
        var basePosition = this._point.baseTransform.position;

        // Rounding to one decimal ignores small jitter: 1.23 and 1.18 both become 1.2, so the
        // offset is zero and facing stays as it was.
        var curX = (float)Math.Round(basePosition.x, 1);
        var lastX = (float)Math.Round(_lastPostion.x, 1);

        var offset = curX - lastX;

        if (offset > 0)
        {
            _isFaceRight = true;
        }
        else if (offset < 0)
        {
            _isFaceRight = false;
        }
        _lastPostion = basePosition;
    }
    private bool _isNeedMove = false;

    private void LateUpdate()
    {
        // In preview the follower is forced to Idle every frame and never moves.
        if (IsPreview)
        {
            State = FollowState.Idle;
            return;
        }
        if (_actor == null || _point == null)
            return;
        DoMove();
    }

    bool _isFaceRight = false;

    void DoMove()
    {
        Vector3 pos = transform.position;
        Vector3 targetPos = GetTargetPos();

        switch (Type)
        {
            case ActorFollowType.Follow:
                {
                    // Example: a gap of (0.3, 0.3, 0) has a squared length of 0.18, which is
                    // within 0.2, so the follower stops and flags completion.
                    if ((targetPos - pos).sqrMagnitude <= _sqrMagnitude)
                    {
                        _isStop = true;
                        _isCompelete = true;
                    }
                    else
                    {
                        _isStop = false;
                        _isCompelete = false;
                        State = FollowState.run;
                    }
                    if (_isStop)
                        return;

                    _actorOrienter.IsFacingRight = _actor.Orienter.IsFacingRight;
                    // The tween is built once with auto-kill off so it survives completion. Later
                    // calls retarget it from the current position with ChangeValues and replay it.
                    if (_activityTweener == null)
                    {
                        // OnComplete is hooked to both update and completion, so the return to
                        // Idle happens on the first tween step after arrival is flagged.
                        _activityTweener = _cacheTransform.DOLocalMove(targetPos, _duration)
                                                   .SetEase(activityRollEase)
                                                   .SetAutoKill(false)
                                                   .OnUpdate(OnComplete)
                                                   .OnComplete(OnComplete);
                    }
                    else
                    {
                        _activityTweener.ChangeValues(pos, targetPos).SetAutoKill(false).OnComplete(OnComplete);
                        _activityTweener.Play();
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Runs on every tween update and on completion, but only acts once DoMove has found the
    /// follower within range; it then resets State to Idle and syncs facing with the leader again.
    /// </summary>
    void OnComplete()
    {
        if (!_isCompelete)
            return;
        State = FollowState.Idle;
        _actorOrienter.IsFacingRight = _actor.Orienter.IsFacingRight;
        _isFaceRight = _actor.Orienter.IsFacingRight;
    }

    /// <summary>
    /// 仆从的状态跳转条件
    /// </summary>
    private void OnRun(float target)
    {
        var pos = _cacheTransform.position;
        var targetPos = GetTargetPos();
        // Horizontal gaps under 0.6 units do not switch to running.
        if (Mathf.Abs(pos.x - targetPos.x) < 0.6)
            return;
        _isStop = false;
        State = FollowState.run;
    }

    /// <summary>
    /// 仆从的状态跳转条件
    /// 冲刺
    /// </summary>
    private void OnDash(MoveDirection dir)
    {
        _isStop = false;
        State = FollowState.Dash;
    }

    Vector3 GetTargetPos()
    {
        // The target is worked out again on each call from the leader's current facing.
        return _point.GetFollowPos(type, _actor.Orienter.IsFacingRight, false);
    }

    public void ResetSpriteRender()
    {
        // Only direct children are cleared; deeper descendants keep their sprites.
        var cnt = this.transform.childCount;
        for (int i = 0; i < cnt; i++)
        {
            var ch = this.transform.GetChild(i);
            var render = ch.GetComponent<SpriteRenderer>();
            if (render != null)
            {
                render.sprite = null;
            }
        }
    }

    private ActorBasicState _petActor;
}
