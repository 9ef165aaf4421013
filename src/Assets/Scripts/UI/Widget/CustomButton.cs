/*
 * A toggle-style tab: SetValue draws the selected or back-light state and raises SelectEvent only
 * on an off-to-on change, and OnClick always selects the button.
 */
using UnityEngine;

/// <summary>
/// 可选中的按钮(页签)：点击时选中并发出 SelectEvent；选中时显示 selectedObj，
/// 未选中时按 SetValue 的 isShowBackLight 显示背光 backLightObj；SetValue 选中一个未选中的按钮时也发出 SelectEvent
/// </summary>
public class CustomButton : MonoBehaviour
{
    public GameObject selectedObj;
    public GameObject backLightObj;

    public event Callback SelectEvent;

    private bool _value;
    private bool _isShowBackLight;

    public bool GetValue()
    {
        return _value;
    }

    public void SetValue(bool value, bool isShowBackLight)
    {
        bool selected = value && !_value;
        _value = value;
        _isShowBackLight = isShowBackLight;
        selectedObj.SetActive(value);
        backLightObj.SetActive(!value && isShowBackLight);
        if (selected && SelectEvent != null)
        {
            SelectEvent();
        }
    }

    void OnClick()
    {
        // SetValue raises nothing when the button is already selected, so a repeated click raises
        // SelectEvent here; each click raises it exactly once.
        if (_value && SelectEvent != null)
        {
            SelectEvent();
        }
        SetValue(true, _isShowBackLight);
    }
}
