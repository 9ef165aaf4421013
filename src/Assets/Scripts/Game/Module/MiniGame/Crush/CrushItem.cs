/*
 * A single board cell: it shows a sprite for its type, reports clicks, and plays the tweens and
 * effects the board asks for, reporting each finish through an event. Index is the flat position
 * (row * 7 + column), and setting it recomputes RowIdex and ColumnIndex, so MoveTo, DropTo and
 * ReSetInfo relocate the cell in the board's records before the tween ends. A burst runs as a
 * chain: Boom starts an effect and a one-second timer, then OnBoomComplete raises the burst event,
 * sends a score effect toward sourcePoint and hides the cell, and OnSourComplate raises the score
 * event. Close cuts that chain short at any stage.
 */
using UnityEngine;
using DG.Tweening;

public class CrushItem : MonoBehaviour
{
    private const int RowNum = 7;
    /// <summary>
    /// Widget depths: MoveBackDepth (8) while a move with isback runs, and StandDepth (9), which is
    /// restored when any move completes.
    /// </summary>
    private const int MoveBackDepth = 8;
    private const int StandDepth = 9;

    /// <summary>
    /// Stays -1 until the board assigns an index.
    /// </summary>
    private int _index = -1;

    public UIButton btn;
    private UISprite _icon;
    public string boomEffectName;

    public string sourceFollowEffectName;
    public Transform sourcePoint;

    private int _type;

    private int _rowIdex;
    private int _columnIndex;

    /// <summary>
    /// Fixed length in seconds of a swap move.
    /// </summary>
    private float _MoveDuration = 0.1f;
    private Ease activityRollEase = Ease.Linear;
    private Tweener _activityTweener;
    private Tweener _sourceTweener;
    /// <summary>
    /// Start position of the last MoveTo, used by MoveBack.
    /// </summary>
    private Vector3 _backPosition;

    private UIWidget _widget;

    private bool _isShow;

    private Transform boomTrans;
    private Transform sourceTrans;

    //定义回调事件
    public event Callback<CrushItem> OnClickBtnEvent;
    public event Callback<CrushItem> OnMoveComplateEvent;
    public event Callback OnDropComplateEvent;
    public event Callback OnBoomComplateEvent;
    public event Callback OnNewRestComplateEvent;
    public event Callback OnSourceFollowComplateEvent;

    /// <summary>
    /// Units covered per 0.15 s by drops and score effects: a duration is distance / speed * 0.15.
    /// </summary>
    public float speed = 80;

    public int Type { get { return _type; } }

    public bool IsShow { get { return _isShow; } set { _isShow = value; } }

    public int Index { get { return _index; } set { _index = value; FixRowAndCol(); } }

    public int RowIdex { get { return _rowIdex; } set { _rowIdex = value; } }

    public int ColumnIndex { get { return _columnIndex; } set { _columnIndex = value; } }

    public Vector3 Postion { get { return transform.localPosition; } }

    /// <summary>
    /// Needs btn and the UISprite and UIWidget on this object; the click handler is wired here
    /// once.
    /// </summary>
    void Awake()
    {
        _icon = GetComponent<UISprite>();
        EventDelegate.Add(btn.onClick, OnClickBtn);
        _widget = GetComponent<UIWidget>();
    }

    public void initValue(string iconName, int type, Transform point)
    {
        _icon.spriteName = iconName;

        btn.normalSprite = iconName;
        _type = type;
        sourcePoint = point;
    }

    private void FixRowAndCol()
    {
        _rowIdex = _index / RowNum;
        _columnIndex = _index % RowNum;
    }

    private void OnClickBtn()
    {
        if (OnClickBtnEvent != null)
        {
            OnClickBtnEvent(this);
        }
    }

    /// <summary>
    /// True only for cells one step apart in the same row or column. Index 17 (2, 3) neighbours 10,
    /// 16, 18 and 24, but not the diagonal 25 (3, 4).
    /// </summary>
    internal bool Isneighbor(CrushItem crushItem)
    {
        if (RowIdex == crushItem.RowIdex)
        {
            return Mathf.Abs(crushItem.ColumnIndex - ColumnIndex) == 1;
        }
        else if (ColumnIndex == crushItem.ColumnIndex)
        {
            return Mathf.Abs(crushItem.RowIdex - RowIdex) == 1;
        }
        return false;
    }

    /// <summary>
    /// Does nothing if the cell is already at the target, so no completion event comes. Any running
    /// move or drop is killed first, and Index is set to the target index at once.
    /// </summary>
    internal void MoveTo(Vector3 targetPosion, int index, bool isback = false)
    {
        if (targetPosion == Postion)
        {
            return;
        }
        if (_activityTweener != null)
        {
            _activityTweener.Kill();
        }
        if (isback)
        {
            SetDepth(MoveBackDepth);
        }
        _backPosition = Postion;
        Index = index;
        _activityTweener = transform.DOLocalMove(targetPosion, _MoveDuration)
            .SetEase(activityRollEase)
            .SetAutoKill()
            .OnComplete(OnComplete);
    }

    internal void DropTo(Vector3 targetPosion, int index)
    {
        if (targetPosion == Postion)
        {
            return;
        }
        if (_activityTweener != null)
        {
            _activityTweener.Kill();
        }
        Index = index;
        // Drop time grows with vertical distance: at speed 80, a fall of 200 units takes 200 / 80
        // * 0.15 = 0.375 s.
        float duration = Mathf.Abs(targetPosion.y - transform.localPosition.y) / speed * 0.15f;
        _activityTweener = transform.DOLocalMove(targetPosion, duration)
            .SetEase(activityRollEase)
            .SetAutoKill()
            .OnComplete(OnDropComplete);
    }

    private void SetDepth(int d)
    {
        _widget.depth = d;
    }

    private void OnComplete()
    {
        SetDepth(StandDepth);
        if (OnMoveComplateEvent != null)
        {
            OnMoveComplateEvent(this);
        }
    }

    private void OnDropComplete()
    {
        if (OnDropComplateEvent != null)
        {
            OnDropComplateEvent();
        }

    }

    /// <summary>
    /// Tweens back to the position saved by the last MoveTo and raises the same completion as
    /// MoveTo.
    /// </summary>
    internal void MoveBack(bool isBack = false)
    {
        if (transform.position == Postion)
        {
            return;
        }
        if (_activityTweener != null)
        {
            _activityTweener.Kill();
        }
        if (isBack)
        {
            SetDepth(MoveBackDepth);
        }
        _activityTweener = transform.DOLocalMove(_backPosition, _MoveDuration)
            .SetEase(activityRollEase)
            .SetAutoKill()
            .OnComplete(OnComplete);
    }

	/// <summary>
	/// The completion chain starts only if the effect manager returned an effect; the one-second
	/// timer is requested as unscaled time.
	/// </summary>
	public void Boom()
    {
        IsShow = false;
        boomTrans = Singleton<EffectManager>.Instance.PlayEffect(boomEffectName, this.transform.position, this.transform.rotation, null);
        if (boomTrans != null)
        {
            _timer = Singleton<TimerEventMgr>.Instance.Add(1.0f, OnBoomComplete, TimeType.Unscaled);
        }
    }

    void PlaySoruceEffect()
    {
        // The effect is parented to the cell's parent, not the cell, because the cell is
        // deactivated right after this call and a child of an inactive object would not be shown.
        sourceTrans = Singleton<EffectManager>.Instance.PlayEffect(sourceFollowEffectName, this.transform.position, this.transform.rotation, this.transform.parent);
        if (sourceTrans != null)
        {
            // Duration comes from the local distance to the score point; 400 units at speed 80
            // gives 0.75 s. The tween itself moves in world space.
            float duration = (sourcePoint.localPosition - transform.localPosition).magnitude / speed * 0.15f;
            _sourceTweener = sourceTrans.DOMove(sourcePoint.position, duration)
                .SetEase(activityRollEase)
                .SetAutoKill()
                .OnComplete(OnSourComplate);
        }
    }

    /// <summary>
    /// Setting Index recomputes row and column; the sprite name is built from the element value in
    /// the same form the board's redraw uses.
    /// </summary>
    internal void ReSetInfo(PopElementInfo info)
    {
        Index = info.Index;
        string iconName = string.Format("ico_xiaoxiaole{0}", info.Value);
        _icon.spriteName = iconName;
        btn.normalSprite = iconName;
        _type = info.Value;
    }

    /// <summary>
    /// Completion is raised within this call, so the board's refill count drops at once.
    /// </summary>
    internal void ShowAtPostion(Vector3 postion)
    {
        IsShow = true;
        this.transform.localPosition = postion;
        this.gameObject.SetActive(true);
        if (OnNewRestComplateEvent != null)
        {
            OnNewRestComplateEvent();
        }
    }


    TimerEvent _timer;

    /// <summary>
    /// The board's burst count drops before the score effect starts, and the cell is hidden and
    /// parked at its parent's origin only after the effect has taken its position.
    /// </summary>
    void OnBoomComplete()
    {
        _timer = null;
        if (boomTrans != null)
        {
            boomTrans.GetComponent<AutoDespawn>().Despawn();
            boomTrans = null;
        }
        if (OnBoomComplateEvent != null)
        {
            OnBoomComplateEvent();
        }
        PlaySoruceEffect();
        this.transform.localPosition = Vector3.zero;
        this.gameObject.SetActive(false);
    }

    void OnSourComplate()
    {
        if (sourceTrans != null)
        {
            sourceTrans.GetComponent<AutoDespawn>().Despawn();
            sourceTrans = null;
        }

        if (OnSourceFollowComplateEvent != null)
        {
            OnSourceFollowComplateEvent();
        }
    }

    /// <summary>
    /// Killed tweens have their completion handlers called directly, so listeners' counters still
    /// fall. A pending burst timer is cancelled without raising the burst event.
    /// </summary>
    internal void Close()
    {
        if (_sourceTweener != null)
        {
            _sourceTweener.Kill();
            _sourceTweener = null;
            OnSourComplate();
        }
        if (_activityTweener != null)
        {
            _activityTweener.Kill();
            _activityTweener = null;
            OnComplete();
        }
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }

        if (sourceTrans != null)
        {
            sourceTrans.GetComponent<AutoDespawn>().Despawn();
            sourceTrans = null;
        }

        if (boomTrans != null)
        {
            boomTrans.GetComponent<AutoDespawn>().Despawn();
            boomTrans = null;
        }
    }
}
