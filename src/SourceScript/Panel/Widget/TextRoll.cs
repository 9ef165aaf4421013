/*
 * Animates a label's number. UpdateAttibute sets the start value, end value and speed and resets
 * _progress to 0. Update then adds deltaTime × speed to the progress each frame until it reaches
 * 1, and ShowValue formats the interpolated value with the format string.
 */
using UnityEngine;

/// <summary>
/// 滚动数字：UpdateAttibute 后，label 上的数字从 preValue 滚到 value(按 format 显示，如 "战斗力 {0}")，
/// increaseSpeed 为每秒走完的比例(默认 1，即 1 秒滚完；数字越大越快，0 为直接显示)。
/// 起止都是整数时只显示整数。
/// </summary>
[RequireComponent(typeof(UILabel))]
public class TextRoll : MonoBehaviour
{
    private UILabel _label;
    private string _format;
    private float _fromValue;
    private float _toValue;
    private float _increaseSpeed;
    private float _progress = 1f;
    private bool _isInteger;

    public void UpdateAttibute(float value, string format, float increaseSpeed, float preValue = 0f)
    {
        _format = format;
        _fromValue = preValue;
        _toValue = value;
        _increaseSpeed = increaseSpeed;
        // Integer display needs both ends to be whole numbers; 3 → 7.5 shows decimals all the way
        // through.
        _isInteger = value % 1f == 0f && preValue % 1f == 0f;
        // A speed of 0 or below sets progress to 1, so the end value appears at once and Update
        // does nothing.
        _progress = increaseSpeed > 0f ? 0f : 1f;
        ShowValue();
    }

    private void Update()
    {
        if (_progress >= 1f)
        {
            return;
        }
        _progress = Mathf.Min(1f, _progress + Time.deltaTime * _increaseSpeed);
        ShowValue();
    }

    private void ShowValue()
    {
        if (_label == null)
        {
            _label = GetComponent<UILabel>();
        }
        float value = Mathf.Lerp(_fromValue, _toValue, _progress);
        _label.text = _isInteger ? string.Format(_format, Mathf.RoundToInt(value)) : string.Format(_format, value);
    }
}
