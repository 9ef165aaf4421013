/*
 * Shows the previous and current arena rank side by side, with a rank-change label that is hidden
 * when the two ranks are equal. SetRank fills the labels at once, using one format string for both
 * numbers. The close area is shown after opening only when EnableCloseTrigger is set, and the flag
 * is cleared on every close.
 */
using UnityEngine;

/// <summary>
/// 竞技场排名上升面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class RankingUpPanel : MonoBehaviour
{
    /// <summary>
    /// 上次排名
    /// </summary>
    public UILabel lastTimeRankLabel;

    /// <summary>
    /// 当前排名
    /// </summary>
    public UILabel curRankLabel;
    
    /// <summary>
    /// 上升名次文字
    /// </summary>
    public UILabel rankUpLabel;

    /// <summary>
    /// 关闭区域
    /// </summary>
    public UIEventTrigger closeTrigger;

    OpenClosePanel _selfOpenClosePanel;
    bool _enableCloseTrigger;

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
        // A missing binding leaves the panel without event handlers, so it can never become
        // closable.
        if (closeTrigger == null || curRankLabel==null||lastTimeRankLabel==null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenFinishedEvent += OnPanelOpenFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnPanelCloseFinished;

        EventDelegate.Add(closeTrigger.onClick,ClosePanel);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnPanelOpenFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnPanelCloseFinished;
        }
    }

    /// <summary>
    /// 打开动画结束回调
    /// </summary>
    void OnPanelOpenFinished()
    {
        if (_enableCloseTrigger)
        {
            closeTrigger.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭动画结束回调
    /// </summary>
    void OnPanelCloseFinished()
    {
        // Resetting the flag and hiding the close area makes each opening start non-closable.
        _enableCloseTrigger = false;
        closeTrigger.gameObject.SetActive(false);
    }

    void ClosePanel()
    {
        _selfOpenClosePanel.Close();
    }

    /// <summary>
    /// strRank is used as a format with the rank in slot {0}. E.g. lastTimeRank 12 and curRank 8
    /// show the rank-change label and format 12 and 8 into the two labels. Only equality hides the
    /// label, so any difference between the ranks shows it.
    /// </summary>
    public void SetRank(int lastTimeRank, int curRank, string strRank)
    {
        if (lastTimeRank == curRank)
        {
            rankUpLabel.gameObject.SetActive(false);
        }
        else
        {
            rankUpLabel.gameObject.SetActive(true);        
        }
        lastTimeRankLabel.text = string.Format(strRank,lastTimeRank);
        curRankLabel.text = string.Format(strRank,curRank);
    }
}
