// Stand-in for NGUI's controls (UIButton, UIToggle, UIEventTrigger, UIEventListener, UIPlayTween,
// UIInput, UIProgressBar, UISlider, UIScrollBar) and UICamera. Input reaches them as NGUI sends
// it: SendMessage("OnClick") (and OnPress, OnDrag, OnDragEnd) on the object that was touched.
using System;
using System.Collections;
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public GameObject tweenTarget;
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f);
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] string _normalSprite;
    [SerializeField] Color _defaultColor = Color.white;
    [SerializeField] bool _colorKnown;

    void Awake()
    {
        if (tweenTarget == null) tweenTarget = gameObject;
    }

    UIWidget TargetWidget
    {
        get { return (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>(); }
    }

    /// <summary>Whether the button takes clicks; a disabled button shows disabledColor.</summary>
    public bool isEnabled
    {
        get { return enabled; }
        set
        {
            UIWidget w = TargetWidget;
            if (w != null && !_colorKnown)
            {
                _defaultColor = w.color;
                _colorKnown = true;
            }
            enabled = value;
            if (w != null) w.color = value ? _defaultColor : disabledColor;
        }
    }

    /// <summary>The sprite shown in the normal state; setting it shows it.</summary>
    public string normalSprite
    {
        get { return _normalSprite; }
        set
        {
            _normalSprite = value;
            UISprite sprite = TargetWidget as UISprite;
            if (sprite != null) sprite.spriteName = value;
        }
    }

    void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    static readonly List<UIToggle> _enabled = new List<UIToggle>();

    /// <summary>Toggles of one group (not 0) are radio buttons: one on turns the others off, and the one on stays on when clicked.</summary>
    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool _isActive;
    bool _started;

    /// <summary>The toggle's state; a change raises onChange with UIToggle.current set to this toggle.</summary>
    public bool value
    {
        get { return _started ? _isActive : startsActive; }
        set
        {
            if (!_started) startsActive = value;
            else if (group == 0 || value) Set(value);
        }
    }

    void OnEnable() { _enabled.Add(this); }
    void OnDisable() { _enabled.Remove(this); }

    void Start()
    {
        _started = true;
        _isActive = !startsActive;
        Set(startsActive);
    }

    void Set(bool state)
    {
        if (_isActive == state) return;
        if (group != 0 && state)
            foreach (UIToggle other in _enabled.ToArray())
                if (other != this && other.group == group) { if (other._started) other.Set(false); else other.startsActive = false; }
        _isActive = state;
        startsActive = state;
        UIToggle was = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = was; }
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }

    void OnPress(bool isPressed)
    {
        if (enabled) EventDelegate.Execute(isPressed ? onPress : onRelease);
    }
}

/// <summary>Hands the messages that reach its object on to plain delegates.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    [NonSerialized] public VoidDelegate onClick;
    [NonSerialized] public VectorDelegate onDrag;
    [NonSerialized] public VoidDelegate onDragEnd;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
    void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

/// <summary>
/// Plays the tweens of its target. No tween type is part of the game's code, so a play shows or hides
/// the target as the enable/disable conditions say and finishes on the next frame, raising onFinished.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
    public static UIPlayTween current;

    public GameObject tweenTarget;
    public Trigger trigger = Trigger.OnClick;
    public Direction playDirection = Direction.Forward;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool _forward = true;

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) Play(true);
    }

    public void PlayForward() { Play(true); }

    public void Play(bool forward)
    {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        if (playDirection == Direction.Toggle) forward = !_forward;
        else if (playDirection == Direction.Reverse) forward = !forward;
        _forward = forward;
        if (!target.activeInHierarchy)
        {
            if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
            target.SetActive(true);
        }
        if (!gameObject.activeInHierarchy) return;
        StopAllCoroutines();
        StartCoroutine(Finish(target, forward));
    }

    IEnumerator Finish(GameObject target, bool forward)
    {
        yield return null;
        if ((forward && disableWhenFinished == DisableCondition.DisableAfterForward)
            || (!forward && disableWhenFinished == DisableCondition.DisableAfterReverse))
            target.SetActive(false);
        UIPlayTween was = current;
        current = this;
        try { EventDelegate.Execute(onFinished); }
        finally { current = was; }
    }
}

public class UIInput : MonoBehaviour
{
    public int characterLimit;

    [SerializeField] string _value = "";

    public string value
    {
        get { return _value; }
        set { _value = value ?? ""; }
    }

    /// <summary>Whether the input has the keyboard focus.</summary>
    public bool isSelected { get; set; }

    /// <summary>True when the text is longer than characterLimit (0 is no limit).</summary>
    public bool IsValueTooLong(string text)
    {
        return characterLimit > 0 && text != null && text.Length > characterLimit;
    }
}

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] protected float _value = 1f;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>The bar's value, from 0 to 1; a change raises onChange.</summary>
    public float value
    {
        get { return _value; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (_value == v) return;
            _value = v;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar
{
    [SerializeField] float _barSize = 1f;

    /// <summary>The part of the content that the view shows, from 0 to 1.</summary>
    public float barSize { get { return _barSize; } set { _barSize = Mathf.Clamp01(value); } }
}

/// <summary>The camera that sends input to the widgets; lastHit is where the last touch hit.</summary>
public class UICamera : MonoBehaviour
{
    public static RaycastHit lastHit;

    public LayerMask eventReceiverMask = -1;
}
