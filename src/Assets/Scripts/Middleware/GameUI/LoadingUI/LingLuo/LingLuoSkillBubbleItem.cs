/*
 * A single pooled bubble. Show places it at position plus offset, records the show time and sets
 * full alpha. Its owner calls Tick periodically, and Tick hides the bubble once duration seconds
 * have passed since Show.
 */
using UnityEngine;

public class LingLuoSkillBubbleItem : MonoBehaviour
{
    public UILabel popLabel;
    public float duration;
    public Vector3 offset;
    private float _popTime;
    private bool _isShowing;
    private UIPlayTween _playTween;
    private UIWidget _widget;

    public bool IsShowing { get { return _isShowing; } }
    private void Start()
    {
        if (popLabel == null && Global.DEBUG)
            Debug.LogWarning("SkeletonSkillBubbleItem not bind properly!");

        _playTween = GetComponent<UIPlayTween>();
        _widget = GetComponent<UIWidget>();
        // Hiding at Start means IsShowing is false until the first Show.
        Hide();
    }
    private void OnDestroy()
    {
    }
    public void Tick()
    {
        if (!_isShowing)
        {
            return;
        }

        // Uses Time.time, the same clock that Show records.
        if (Time.time - _popTime > duration)
        {
            Hide();
            Debug.LogWarning("meizou1");
        }
    }
    public void Hide()
    {
        _widget.alpha = 0.004f;
        _isShowing = false;
    }

    public void Show(string skillName, Vector3 position, float popTime = 0, bool isFixedPos = false)
    {
        _popTime = Time.time;
        // A popTime of 0 keeps the current duration; any other value replaces it for this show and
        // later ones. For example, Show(.., 2f) followed by Show(.., 0) still lasts 2 seconds.
        duration = popTime == 0 ? duration : popTime;
        if (!isFixedPos)
        {
            transform.position = position + offset;
        }
        
        _isShowing = true;
        popLabel.text = skillName;
        _widget.alpha = 1;
        if (_playTween != null)
        {
            _playTween.Play(true);
        }
    }
}
