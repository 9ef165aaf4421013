using UnityEngine;

/// <summary>
/// 挂在特效预制体上：特效用完时把自己交还 EffectManager 回收(回到对象池)
/// </summary>
public class AutoDespawn : MonoBehaviour
{
    public void Despawn()
    {
        Singleton<EffectManager>.Instance.StopEffect(transform);
    }
}
