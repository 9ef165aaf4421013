/*
 * Stores facing as a flag and applies it to the sign of localScale.x. Awake reads the initial
 * facing from the scale, and each set keeps the scale's magnitude: a scale of -2 set to face right
 * becomes 2.
 */
using UnityEngine;

/// <summary>
/// 角色朝向：面朝右时 localScale.x 为正，面朝左时为负(整个角色水平翻转)。
/// </summary>
public class ActorOrienter : MonoBehaviour
{
    private Transform _cachedTransform;
    private bool _isFacingRight = true;

    void Awake()
    {
        _cachedTransform = transform;
        _isFacingRight = _cachedTransform.localScale.x >= 0.0f;
    }

    public bool IsFacingRight
    {
        get { return _isFacingRight; }
        set
        {
            _isFacingRight = value;
            if (_cachedTransform == null)
            {
                // The setter can run before Awake, so it caches the transform itself.
                _cachedTransform = transform;
            }
            Vector3 scale = _cachedTransform.localScale;
            float x = Mathf.Abs(scale.x);
            scale.x = _isFacingRight ? x : -x;
            _cachedTransform.localScale = scale;
        }
    }
}
