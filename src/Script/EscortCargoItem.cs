/*
 * Shows one selectable cargo type for escorting, with its bag sprite and a selection mark, and
 * reports clicks with that reward system type.
 */
using UnityEngine;

/// <summary>
/// 可以护送的一种货物(奖励的系统)：货物袋的图(按系统和星级)，选中标记，点它选这种货物；没有货物时不显示。
/// </summary>
public class EscortCargoItem : MonoBehaviour
{
    public UISprite bagImg;
    public GameObject selectMark;

    public event Callback<SystemType> SelectEvent;

    private SystemType _systemType = SystemType.None;

    public bool IsOpen
    {
        get { return _systemType != SystemType.None; }
    }

    public void Init(SystemType systemType, string bagSprite)
    {
        _systemType = systemType;
        // With SystemType.None the item is hidden and its sprite is left unchanged.
        gameObject.SetActive(IsOpen);
        if (IsOpen)
            bagImg.spriteName = bagSprite;
    }

    public void SelectItem(SystemType systemType)
    {
        // The mark shows only on the item whose type matches the selected one.
        selectMark.SetActive(systemType == _systemType);
    }

    void OnClick()
    {
        if (SelectEvent != null)
            SelectEvent(_systemType);
    }
}
