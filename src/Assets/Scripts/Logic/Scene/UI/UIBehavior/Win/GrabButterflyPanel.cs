/*
 * Shows a butterfly count with a close trigger that appears after opening only if
 * EnableCloseTrigger was set beforehand. Clicking the trigger closes the panel, and the
 * close-finished handler clears the flag and hides the trigger, so the flag must be set again
 * before each opening.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GrabButterflyPanel : MonoBehaviour
{
    public UILabel butterflyCountLabel;
    public UIEventTrigger closeTrigger;
    private OpenClosePanel _selfOpenClosePanel;
    private bool _enableCloseTrigger = false;

    public OpenClosePanel OpenClosePanel
    {
        get { return _selfOpenClosePanel; }
    }

    public bool EnableCloseTrigger
    {
        set { _enableCloseTrigger = value; }
        get { return _enableCloseTrigger; }
    }

    private void Awake()
    {
        // On an early return the panel reference stays null and no events are hooked; OnDestroy
        // checks for that.
        if (closeTrigger == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenFinishedEvent += OnOpenPanelFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnClosePanelFinished;

        EventDelegate.Add(closeTrigger.onClick, ClosePanel);
    }

    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnOpenPanelFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnClosePanelFinished;
        }
    }

    private void OnOpenPanelFinished()
    {
        if (_enableCloseTrigger)
        {
            closeTrigger.gameObject.SetActive(true);
        }
    }

    private void OnClosePanelFinished()
    {
        _enableCloseTrigger = false;
        closeTrigger.gameObject.SetActive(false);
    }

    private void ClosePanel()
    {
        _selfOpenClosePanel.Close(false);
    }

    public void SetButterflyCount(int butterflyCount)
    {
        // The count is inserted into a format string taken from the language table.
        butterflyCountLabel.text = string.Format(LanUtil.GetLanStr(2004), butterflyCount);
    }
}
