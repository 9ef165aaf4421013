/*
 * Wraps a UIToggle with an index set by Init and raises OnSelectEvent with that index only when
 * the toggle turns on.
 */
using UnityEngine;

public class CustomToggle : MonoBehaviour
{
    public UIToggle toggle;
    private int _toggleIndex;

    public event Callback<int> OnSelectEvent;

    public int ToggleIndex
    {
        get { return _toggleIndex; }
    }
    void Awake()
    {
        if (toggle == null && Global.DEBUG)
        {
            Debug.LogError("RechargeActivityPoint component not bind!");
        }

        // Enable sets the toggle on, so it goes through this same handler and raises the event.
        EventDelegate.Add(toggle.onChange, OnSelect);
    }

    public void Init(int index)
    {
        _toggleIndex = index;
    }

    void OnSelect()
    {
        if (toggle.value)
        {
            if (OnSelectEvent != null)
            {
                OnSelectEvent(_toggleIndex);
            }
        }
    }

    public void Enable()
    {
        toggle.value = true;
    }
}
