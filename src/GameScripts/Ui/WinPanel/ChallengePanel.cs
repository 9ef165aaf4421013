/*
 * Shows a challenge result. SetChallengePanel stores the damage, fills the rank and progress
 * labels and the bar, then opens the panel, whose open-start event rolls the damage text up to the
 * stored value. When opening finishes, the close trigger is shown if EnableCloseTrigger is set,
 * and clicking it closes the panel.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ChallengePanel : MonoBehaviour 
{
    public TextRoll damageTextRoll;
    public float increaseDuration;
    public UILabel rankLabel;
    public UILabel progressLabel;
    public UISprite progressBar;
    public UIEventTrigger closeTrigger;

    private OpenClosePanel _selfOpenClosePanel;
    private int _totalDamage;
    /// <summary>
    /// Read only when opening finishes, so it has to be set before the panel finishes opening.
    /// </summary>
    private bool _enableCloseTrigger;

    public OpenClosePanel OpenClosePanel
    {
        get { return _selfOpenClosePanel; }
    }

    public bool EnableCloseTrigger
    {
        get { return _enableCloseTrigger; }
        set { _enableCloseTrigger = value; }
    }

    private void Awake()
    {
        if (damageTextRoll == null ||
            rankLabel == null ||
            progressLabel == null ||
            progressBar == null||
            closeTrigger == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnOpenPanelStart;
        _selfOpenClosePanel.OnOpenFinishedEvent += OnOpenPanelFinished;

        EventDelegate.Add(closeTrigger.onClick, OnCloseClick);
    }

    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnOpenPanelFinished;
        }
    }

    private void OnOpenPanelStart(object param)
    {
        damageTextRoll.UpdateAttibute(_totalDamage, LanUtil.GetLanStr(4683), increaseDuration);
    }

    private void OnOpenPanelFinished()
    {
        if (_enableCloseTrigger)
        {
            closeTrigger.gameObject.SetActive(true);
        }
    }

    private void OnCloseClick()
    {
        _selfOpenClosePanel.ClosePanel();
    }

    /// <summary>
    /// Damage is stored rather than shown because the text roll starts in OnOpenPanelStart.
    /// Progress is used directly as the bar fill and is also formatted into the label.
    /// </summary>
    public void SetChallengePanel(int damage, int rank, float progress)
    {
        _totalDamage = damage;
        rankLabel.text = string.Format(LanUtil.GetLanStr(4718), rank);
        progressBar.fillAmount = progress;
        progressLabel.text = string.Format(LanUtil.GetLanStr(4717), progress);
        _selfOpenClosePanel.OpenPanel();
    }
}
