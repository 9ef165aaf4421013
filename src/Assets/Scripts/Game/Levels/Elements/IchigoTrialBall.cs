/*
 * Drives one ball in a trial level, either as a normal ball that falls straight down or, for ids
 * above the Bomb type, as a time ball that slides sideways, pauses and slides back while a child
 * object spins. SetInfo must be called after spawning: it stores the ball, road and unique ids and
 * sets the first velocity, and Update then checks the position each frame. Hits go out through
 * onCollisionEnter with the road index and the touched collider. A normal ball that drops below
 * the manager's height limit reports to the manager directly with a null collider.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Collider2D))]
public class IchigoTrialBall : MonoBehaviour
{
    /// <summary>
    /// Seconds the time ball waits at its turning point before TimeBallBack runs.
    /// </summary>
    public float timeBallStayTime;
    /// <summary>
    /// Sideways travel of a time ball; zero makes Update treat this as a normal falling ball.
    /// </summary>
    public float timeBallDistence;

    public Rigidbody2D rb2d;
    public GameObject timeBallRotate;

    DG.Tweening.Tweener _tweener;
    Transform _transform;
    int _ballId;
    int _roadId;
    string _uId;
    private Collider2D _col;


    public delegate void CollisionTrigger(int ballId, Collider2D col);
    public event CollisionTrigger onCollisionEnter;

    /// <summary>
    /// Travel time in seconds for one sideways leg, so speed equals timeBallDistence: a distance of
    /// 4 gives 4 units per second.
    /// </summary>
    const float _timeBallTime = 1;

    /// <summary>
    /// Turning point x and direction flag captured by SetInfo; IsRight true means the ball first
    /// moves left.
    /// </summary>
    struct TimeBall
    {
        float xPosition;
        bool isRight;

        public float XPosition
        {
            get { return xPosition; }
            set { xPosition = value; }
        }

        public bool IsRight
        {
            get { return isRight; }
            set { isRight = value; }
        }
    }

    TimeBall _timeBall;

    Vector3 _rotateTrans;
    /// <summary>
    /// Half the box collider width, used to turn linear speed into spin.
    /// </summary>
    float _timeBallR;

    public int BallId
    {
        get { return _ballId; }
        set { _ballId = value; }
    }

    public int RoadId
    {
        get { return _roadId; }
        set { _roadId = value; }
    }

    public string UId
    {
        get { return _uId; }
        set { _uId = value; }
    }

    void Awake()
    {
        _transform = transform;
    }

    void Update()
    {
        if (timeBallDistence != 0)
        {
            var curPositon = gameObject.transform.position.x;
            if (_timeBall.IsRight)
            {
                // A time ball that has passed its turning point is stopped, its spin cleared, and
                // TimeBallBack scheduled after timeBallStayTime.
                if (curPositon < _timeBall.XPosition)
                {
                    rb2d.velocity = Vector2.zero;
                    _rotateTrans = Vector3.zero;
                    Invoke("TimeBallBack", timeBallStayTime);
                }
            }
            else
            {
                if (curPositon > _timeBall.XPosition)
                {
                    rb2d.velocity = Vector2.zero;
                    _rotateTrans = Vector3.zero;
                    Invoke("TimeBallBack", timeBallStayTime);
                }
            }

            // Rotate is applied once per frame without delta time, so with speed 4 and radius 1
            // the child turns 4 degrees every frame.
            timeBallRotate.transform.Rotate(_rotateTrans);
        }
        else
        {
            var manager = SceneSingleton<IchigoTrialBallManager>.Instance;
            var curPosition = gameObject.transform.position.y;
            if (curPosition < manager.DisHight)
            {
                manager.BallCollision(_roadId, null);
            }
        }
    }

    void TimeBallBack()
    {
        Vector2 b2dVelocity;
        // Reverses the first leg: a ball that went left now moves right with the opposite spin,
        // and the reverse for the other side.
        var speed = timeBallDistence / _timeBallTime;
        if (_timeBall.IsRight)
        {
            b2dVelocity = Vector2.right * speed;
            _rotateTrans = Vector3.back * (speed / _timeBallR);
        }
        else
        {
            b2dVelocity = -Vector2.right * speed;
            _rotateTrans = Vector3.forward * (speed / _timeBallR);
        }
        rb2d.velocity = b2dVelocity;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // A touch on the player's hurt collider is ignored while the player dashes or is
        // invincible, so the ball keeps moving.
        if (col.gameObject.layer == LayerMask.NameToLayer("HurtCollider"))
        {
            var player = Singleton<LevelManager>.Instance.MainPlayer;
            if (player.CurState == ActorBaseState.Dash || player.InvincibleTime > 0)
                return;
        }

        rb2d.velocity = Vector2.zero;
        _col = col;
        if (col.gameObject.layer == LayerMask.NameToLayer("HurtCollider"))
        {
            DisPatchCollision();
        }
        else
        {
            AutoDispper();
        }
    }

    void AutoDispper()
    {
        // Ids up to Plus and the Bomb id report at once; ids above Plus up to Reduction report
        // after a random delay of 0 to 1 second; any other id reports nothing when it hits a
        // non-player collider.
        if (_ballId <= (int)IchigoTrialBallManager.BallType.Plus || _ballId == (int)IchigoTrialBallManager.BallType.Bomb)
        {
            DisPatchCollision();
        }
        else if (_ballId <= (int)IchigoTrialBallManager.BallType.Reduction)
        {
            var dispperTime = UnityEngine.Random.Range(0f, 1f);
            Invoke("DisPatchCollision", dispperTime);
        }
    }
    void DisPatchCollision()
    {
        if (onCollisionEnter != null)
        {
            // The road index is passed as the first argument.
            onCollisionEnter(RoadId, _col);
        }
    }

    public void SetInfo(int ballId, int roadIndex, string uId, bool isRight = false)
    {
        BallId = ballId;
        RoadId = roadIndex;
        UId = uId;

        // The drop time is divided by 1000, so it is read as milliseconds.
        var timeInterval = Singleton<GameManager>.Instance.TrialMgr.GetBallDropTime(ballId) / 1000;
        var manager = SceneSingleton<IchigoTrialBallManager>.Instance;
        if (ballId > (int)IchigoTrialBallManager.BallType.Bomb)
        {
            var transEuler = timeBallRotate.transform.localEulerAngles;
            transEuler.z = 0f;
            timeBallRotate.transform.localEulerAngles = transEuler;

            var startPosition = 0f;
            var speed = timeBallDistence / _timeBallTime;
            BoxCollider2D b2d = transform.gameObject.GetComponent<BoxCollider2D>();
            var size = b2d.size.x;
            _timeBallR = size / 2;
            if (!isRight)
            {
                startPosition = _transform.position.x + timeBallDistence;
                _rotateTrans = Vector3.back * (speed / _timeBallR);
            }
            else
            {
                startPosition = _transform.position.x - timeBallDistence;
                _rotateTrans = Vector3.forward * (speed / _timeBallR);
            }

            var velocity = !isRight ? Vector2.right * speed : -Vector2.right * speed;
            rb2d.velocity = velocity;

            _timeBall.XPosition = startPosition;
            _timeBall.IsRight = isRight;
        }
        else
        {
            // Fall speed spreads normalDistence over the drop time: 6 units over 2000 ms gives 3
            // units per second downward.
            var velocity = -Vector2.up * (manager.normalDistence / timeInterval);
            rb2d.velocity = velocity;
        }
    }
}
