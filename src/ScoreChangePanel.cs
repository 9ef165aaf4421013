/*
 * Shows a fight result text and a rolling score change: the sign picks the wording and the
 * magnitude is rolled. SetScoreChange stores the change and sets the result label at once, but the
 * roll starts only when the panel begins opening, so it must be called first. The close area
 * appears after opening only when EnableCloseTrigger is set, and each close clears the flag.
 */
using UnityEngine;

/// <summary>
/// 积分变化面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class ScoreChangePanel : MonoBehaviour
{
    /// <summary>
    /// 自动关闭触发器
    /// </summary>
    public UIEventTrigger closeTrigger;

    /// <summary>
    /// 胜败结果
    /// </summary>
    public UILabel labelFightResult;

    /// <summary>
    /// 积分变化文本
    /// </summary>
    public TextRoll scoreRoll;

    /// <summary>
    /// 积分滚动时间
    /// </summary>
    public float increaseDuration;

    OpenClosePanel _selfOpenClosePanel;
    bool _enableCloseTrigger;
    /// <summary>
    /// Held as a float for the roll; set from an int in SetScoreChange.
    /// </summary>
    float _changedScore;


    /// <summary>
    /// 面板开关控制
    /// </summary>
    public OpenClosePanel OpenClosePanel
    {
        get { return _selfOpenClosePanel; }
    }

    /// <summary>
    /// 是否可关闭
    /// </summary>
    public bool EnableCloseTrigger
    {
        get { return _enableCloseTrigger; }
        set { _enableCloseTrigger = value; }
    }


    void Awake()
    {
        // On a missing binding no handlers are attached, so the score roll and close area never
        // update.
        if (scoreRoll == null || labelFightResult == null || closeTrigger == null)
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
        _selfOpenClosePanel.OnCloseFinishedEvent += OnPanelCloseFinished;

        EventDelegate.Add(closeTrigger.onClick, OnCloseClick);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnOpenPanelFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnPanelCloseFinished;
        }
    }

    void OnOpenPanelStart(object param)
    {
        UpdateChangeScoreRoll();
    }

    /// <summary>
    /// 更新积分变化
    /// </summary>
    private void UpdateChangeScoreRoll()
    {
        // A zero change hides the roll entirely.
        if (_changedScore == 0f)
        {
            scoreRoll.gameObject.SetActive(false);
        }
        else
        {
            scoreRoll.gameObject.SetActive(true);
            // The sign picks localized string 104510 for a positive change or 104511 otherwise,
            // and only the absolute value rolls; e.g. -15 uses 104511 and rolls 15.
            string strTemp = _changedScore > 0f ? LanUtil.GetLanStr(104510) : LanUtil.GetLanStr(104511);
            float changeScoreAbs = Mathf.Abs(_changedScore);
            scoreRoll.UpdateAttibute(changeScoreAbs, strTemp, increaseDuration, 0f);
        }
    }

    private void OnOpenPanelFinished()
    {
        if (_enableCloseTrigger)
        {
            closeTrigger.gameObject.SetActive(true);
        }
    }

    void OnPanelCloseFinished()
    {
        // Clearing the flag makes the next opening non-closable unless the caller sets it again.
        _enableCloseTrigger = false;
        closeTrigger.gameObject.SetActive(false);
    }

    private void OnCloseClick()
    {
        _selfOpenClosePanel.ClosePanel();
    }

    /// <summary>
    /// 设置积分变化
    /// </summary>
    /// <param name="fightResult">胜败结果</param>
    /// <param name="changedScore">积分变化值</param>
    public void SetScoreChange(string fightResult, int changedScore)
    {
        _changedScore = changedScore;
        labelFightResult.text = fightResult;
    }
}
