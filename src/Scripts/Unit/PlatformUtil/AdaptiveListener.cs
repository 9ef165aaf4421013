using UnityEngine;

/// <summary>
/// 屏幕适配的监听对象：InitSDK 时挂在常驻的 Adapter_Go 上，随游戏一直保留。
/// </summary>
public class AdaptiveListener : MonoBehaviour
{
}
