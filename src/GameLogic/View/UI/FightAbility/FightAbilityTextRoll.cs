/*
 * Shows a rolling fight-ability value with show and hide tweens and tracks whether it is visible.
 * Show plays the show tween and sets the flag at once. Hide plays the hide tween, and the flag
 * clears only when that tween's onFinished fires. On each main-level start, the show tween's
 * object is deactivated while this object is active.
 */
using UnityEngine;

public class FightAbilityTextRoll : MonoBehaviour
{
    public UIPlayTween show;
    public UIPlayTween hide;

    public TextRoll textRoll;

    private bool _isShowing;

    public bool IsShowing
    {
        get
        {
            return _isShowing;
        }
    }

    private void Start()
    {
        EventDelegate.Add(hide.onFinished, OnHide);

        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartEvent += OnLevelStart;
    }

    private void OnDestroy()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartEvent -= OnLevelStart;
        }
    }

    private void OnLevelStart()
    {
        if (!Singleton<LevelManager>.Instance.IsMainLevel)
        {
            return;
        }
        // Acts only while this object is active in the hierarchy.
        if (gameObject.activeInHierarchy)
        {
            show.gameObject.SetActive(false);
        }
    }

    public void UpdateTextRoll(float curValue, float increaseSpeed, float preValue)
    {
        textRoll.UpdateAttibute(curValue, LanUtil.GetLanStr(3112),increaseSpeed, preValue);
    }

    public void Show()
    {
        show.PlayForward();
        _isShowing = true;
    }

    public void Hide()
    {
        hide.PlayForward();
    }

    private void OnHide()
    {
        _isShowing = false;
    }
}
