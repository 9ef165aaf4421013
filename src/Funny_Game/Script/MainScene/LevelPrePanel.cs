/*
 * Plays the transition shown between levels. When its OpenClosePanel starts opening, it picks the
 * left or right tween from the main scene's movement direction, writes the current scene id into
 * the matching label, and queues a zero-delay move to that battle scene. The panel closes itself
 * through MoveSence when the animation ends.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class LevelPrePanel : MonoBehaviour 
{
    public UIPlayTween leftDirection;
    public UIPlayTween rightDirection;
    public UILabel labPre;
    public UILabel labNext;

    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        // Missing bindings only log a warning when Global.DEBUG is set, and setup continues.
        if(leftDirection == null || 
            rightDirection == null || 
            labPre == null || 
            labNext == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("CharpterDoorPanel component not bind!");
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        PlayAnimation();
    }

    private void PlayAnimation()
    {
        // Moving forward uses the left tween and labPre; moving back uses the right tween and
        // labNext. The unused tween's object is hidden.
        if (SceneSingleton<MainSceneManager>.Instance.IsMovingForward)
        {
            rightDirection.gameObject.SetActive(false);
            UpdateLevelImg(false);
            leftDirection.PlayForward();
        }
        else
        {
            leftDirection.gameObject.SetActive(false);
            UpdateLevelImg(true);
            rightDirection.PlayForward();
        }
        // The move is queued on the timer manager with zero unscaled delay, after the tween has
        // been started.
        Singleton<TimerEventMgr>.Instance.Add(0, GotoCharpter, TimeType.Unscaled);
    }

    private void GotoCharpter()
    {
        int curSceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        SceneSingleton<MainSceneUIManager>.Instance.MoveToScene(SceneType.BattleScene, false, curSceneId);
    }

    private void UpdateLevelImg(bool isNext)
    {
        UILabel label = isNext ? labNext : labPre;
        int curSceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        label.text = string.Format(LanUtil.GetLanStr(3812), curSceneId);
    }

    // 动画末尾调用函数
    public void MoveSence()
    {
        _openClosePanel.Close(false);
    }
}
