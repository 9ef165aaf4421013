/*
 * Finds a clip by exact name in the inspector-filled array with a linear scan; a null array, an
 * empty name or no match returns null, and a miss also logs a warning when Global.DEBUG is set.
 */
using UnityEngine;

/// <summary>
/// 角色的动画片段列表(预制体 "角色名-Anim")，技能按动画名取片段替换到 Animator 上。
/// </summary>
public class ActorAnimations : MonoBehaviour
{
    public AnimationClip[] animations;

    public AnimationClip GetAnimation(string name)
    {
        if (animations == null || string.IsNullOrEmpty(name))
        {
            return null;
        }
        for (int i = 0; i < animations.Length; ++i)
        {
            AnimationClip clip = animations[i];
            if (clip != null && clip.name == name)
            {
                return clip;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("{0}: animation {1} not found!", gameObject.name, name));
        }
        return null;
    }
}
