using UnityEngine;

/// <summary>
/// 角色的声音列表预制体("声音组名-Op")，随角色资源一同加载和卸载。
/// </summary>
public class ActorSoundList : MonoBehaviour
{
}
