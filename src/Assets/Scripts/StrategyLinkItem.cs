/*
 * Stores the link target given by UpdateLinkInfo. On click, it copies the target's type and three
 * params into a new TargetSystem for MainSceneUIManager to open.
 */
using UnityEngine;

/// <summary>
/// 攻略/活动里的跳转链接：点击打开目标系统
/// </summary>
public class StrategyLinkItem : MonoBehaviour
{
    private TextTargetSystem _target;

    public void UpdateLinkInfo(TextTargetSystem target)
    {
        _target = target;
    }

    void OnClick()
    {
        MainSceneUIManager uiMgr = SceneSingleton<MainSceneUIManager>.Instance;
        // Without a MainSceneUIManager instance the click does nothing.
        if (uiMgr != null)
        {
            uiMgr.OpenTargetSystem(new TargetSystem() { systemType = _target.systemType, param1 = _target.param1, param2 = _target.param2, param3 = _target.param3 });
        }
    }
}
