/*
 * Computes a stacked buff amount: value times the stack count, clamped to 1..maxCount, with its
 * size capped at maxValue.
 */
using UnityEngine;

/// <summary>
/// 一个等级的 buff 数值：每层 value，叠加后不超过 maxValue(为 0 时不限)，最多叠 maxCount 层(为 0 时不叠加)
/// </summary>
public struct BuffValue {
    public float value;
    public float maxValue;
    public int maxCount;

    public BuffValue( float value, float maxValue, int maxCount ) {
        this.value = value;
        this.maxValue = maxValue;
        this.maxCount = maxCount;
    }

    public float GetValue( int overlapCount ) {
        // maxCount 0 counts as one stack; e.g. value 5, 3 stacks, maxCount 3 and maxValue 12 give
        // 15, capped to 12.
        int count = Mathf.Clamp(overlapCount, 1, Mathf.Max(1, maxCount));
        float result = value * count;
        if (maxValue != 0f && Mathf.Abs(result) > Mathf.Abs(maxValue)) {
            result = maxValue;
        }
        return result;
    }
}
