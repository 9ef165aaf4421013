/*
 * Sets the panel's info label each time it starts opening. It picks one of two localized strings
 * from the opponent-change state passed as the open parameter.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class OpponentChangedPanel : MonoBehaviour
{
    public UILabel labelShowInfo;

    OpenClosePanel _openClosePanel;

    void Awake()
    {
        // A missing label is only logged when Global.DEBUG is set; the open handler is attached
        // regardless.
        if(labelShowInfo == null) if(Global.DEBUG) Debug.LogError("Component not bind!");

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
    }

    void OnDestroy()
    {
        if(_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
    }

    void OnOpenStart(object param)
    {
        // The open parameter must be a boxed OpponentChangedState or this cast throws
        // InvalidCastException; every value other than Player takes the second string.
        OpponentChangedState state = (OpponentChangedState)param;
        if(state == OpponentChangedState.Player)
        {
            labelShowInfo.text = LanUtil.GetLanStr(2535);
        }
        else
        {
            labelShowInfo.text = LanUtil.GetLanStr(2547);
        }
    }
}
