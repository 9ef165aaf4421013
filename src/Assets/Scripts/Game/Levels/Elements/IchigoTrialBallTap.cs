/*
 * Forwards a click on this object to the scene's IchigoTrialBallManager, passing this transform.
 * Nothing happens when the scene has no manager.
 */
using UnityEngine;

/// <summary>
/// 一护试炼的球被点中(NGUI 把点击发给有碰撞体的物体)：没有移动主角的输入，点击代替主角的攻击打到球的位置，
/// 由 IchigoTrialBallManager.EffectDamage 按位置找到那条路的球交给服务器结算。
/// </summary>
public class IchigoTrialBallTap : MonoBehaviour
{
    void OnClick()
    {
        IchigoTrialBallManager manager = SceneSingleton<IchigoTrialBallManager>.Instance;
        if (manager != null)
        {
            manager.EffectDamage(transform);
        }
    }
}
