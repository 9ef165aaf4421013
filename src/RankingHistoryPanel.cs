/*
 * Shows a past arena rank as a rolling number, with a tap area to close the panel.
 * SetRankingHistory stores the rank and its format string, which are read only when the
 * OpenClosePanel starts opening, so it must be called before the panel opens. The close area
 * appears after the open animation only if EnableCloseTrigger was set. Closing clears that flag,
 * so each opening needs it set again.
 */
using UnityEngine;

/// <summary>
/// 竞技场排名面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class RankingHistoryPanel : MonoBehaviour
{
    /// <summary>
    /// 排名滚动文本
    /// </summary>
    public TextRoll rankTextRoll;

    /// <summary>
    /// 关闭区域
    /// </summary>
    public UIEventTrigger closeTrigger;

    /// <summary>
    /// 排名滚动文本滚动时间
    /// </summary>
    public float increaseDuration;


    OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Stored by SetRankingHistory and used at open start.
    /// </summary>
    int _histroyRank;
    /// <summary>
    /// Reset to false after every close.
    /// </summary>
    bool _enableCloseTrigger;
    string _strRank;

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
        // With a missing binding no open or close handlers are attached, so the panel never rolls
        // or becomes closable.
        if(closeTrigger == null||rankTextRoll==null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnOpenStart;
        _selfOpenClosePanel.OnOpenFinishedEvent += OnOpenPanelFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnClosePanelFinished;

        EventDelegate.Add(closeTrigger.onClick,ClosePanel);
    }


    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenStart;
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnOpenPanelFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnClosePanelFinished;
        }
    }
    /// <summary>
    /// 开始开启
    /// </summary>
    /// <param name="param"></param>
    void OnOpenStart(object param)
    {
        // Starts the roll toward the stored rank with the stored format string over
        // increaseDuration.
        rankTextRoll.UpdateAttibute(_histroyRank, _strRank, increaseDuration, 0);
    }

    /// <summary>
    /// 开启动画结束回调
    /// </summary>
    void OnOpenPanelFinished()
    {
        if (_enableCloseTrigger)
        {
            closeTrigger.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭动画结束
    /// </summary>
    void OnClosePanelFinished()
    {
        // Clearing here means a later opening stays non-closable unless the caller sets
        // EnableCloseTrigger again.
        _enableCloseTrigger = false;
        closeTrigger.gameObject.SetActive(false);
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    void ClosePanel()
    {
        _selfOpenClosePanel.Close();
    }

    public void SetRankingHistory(int rank, string strTemp)
    {
        _strRank = strTemp;
        _histroyRank = rank;
    }
}
