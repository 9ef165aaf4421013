/*
 * Shows the stars earned on a level. SetStars lights the stars listed in the mission manager's
 * LastLevelStarList at once. It queues the stars newly earned in this run and writes each star's
 * condition text from the level-difficulty config. When the panel finishes opening, a timer plays
 * the queued star tweens one after another, each lighting its label. Closing resets every label,
 * tween and gray star, cancels the timer, and hides the close trigger. The close trigger is shown
 * on opening only if EnableCloseTrigger was set before the panel opened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 获得三星的面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class StarsPanel : MonoBehaviour
{
    /// <summary>
    /// starTweens, starDesLabels and grayStars are parallel arrays indexed by star position;
    /// InitStarPanel loops over starDesLabels.Length and indexes the other two with the same value,
    /// so they must be at least as long.
    /// </summary>
    public UIPlayTween[] starTweens;
    public UILabel[] starDesLabels;
    public UIEventTrigger closeTrigger;
    public float starTweenInterval;
    public UISprite[] grayStars;


    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Read when the panel finishes opening and reset to false on close, so each opening needs it
    /// set again by the owner.
    /// </summary>
    private bool _enableCloseTrigger;
    /// <summary>
    /// Position within _starTweenList of the next star PlayStarTween will animate.
    /// </summary>
    private int _starTweenIndex;
    private TimerEvent _timeEvent;
    /// <summary>
    /// Star indices to animate on the next opening, holding only stars not already in
    /// LastLevelStarList.
    /// </summary>
    private List<int> _starTweenList = new List<int>();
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
        // With a missing binding Awake returns early, leaving OpenClosePanel null and no events or
        // click handler registered.
        if ((null == closeTrigger) || (null == starTweens) || (null == starDesLabels))
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }

            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>() ;

        _selfOpenClosePanel.OnOpenFinishedEvent += OnPanelOpenFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnPanelCloseFinished;

        EventDelegate.Add(closeTrigger.onClick, ClosePanel);

        // Puts the panel in its reset state: no label gradients, all tweens hidden, all stars
        // gray.
        InitStarPanel();
    }

    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnPanelOpenFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnPanelCloseFinished;
        }

        CancelTimer();
    }

    //开启面板后的处理
    private void OnPanelOpenFinished()
    {
        if (_starTweenList.Count > 0)
        {
            // The index resets before the timer starts, so each opening plays from the first
            // queued star; with an empty queue no timer is created and nothing animates.
            _starTweenIndex = 0;

            // The queue length is passed along with starTweenInterval and the completion callback.
            _timeEvent = Singleton<TimerEventMgr>.Instance.Add(
                0,
                PlayStarTween,
                OnPlayStarTweenComplete,
                _starTweenList.Count,
                starTweenInterval,
                TimeType.Unscaled);
        }

        if(_enableCloseTrigger)
        {
            closeTrigger.gameObject.SetActive(true);
        }
    }

    //关闭面板后的处理
    private void OnPanelCloseFinished()
    {
        // The close trigger applies to one opening only.
        _enableCloseTrigger = false;

        closeTrigger.gameObject.SetActive(false);

        // Because the reset undoes what SetStars applied, SetStars must run again before the next
        // opening to relight earlier stars and refill the queue.
        InitStarPanel();

        CancelTimer();
    }

    private void CancelTimer()
    {
        if(_timeEvent != null)
        {
            _timeEvent.Cancel();
            _timeEvent = null;
        }
    }

    //所有星动画播放完毕
    private void OnPlayStarTweenComplete()
    {
        // If PlayStarTween already dropped _timeEvent after the last star, this has nothing to
        // cancel.
        CancelTimer();
    }

    //初始化星的面板
    private void InitStarPanel()
    {
        Material desaturateMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;

        for (int i = 0; i < starDesLabels.Length; i++ )
        {
            starDesLabels[i].applyGradient = false;
            starTweens[i].gameObject.SetActive(false);
            // Gray stars use the desaturate material until SetStars clears it for previously
            // earned stars.
            grayStars[i].CustomMaterial = desaturateMaterial;
        }
    }

    /// <summary>
    /// 设置面板上的星
    /// </summary>
    public void SetStars(List<int> starList)
    {
        _starTweenList.Clear();

        MissionMgr missionManager = GameManager.Instance.Mission;
        // Each index here is used directly into starDesLabels and grayStars, so it must lie within
        // their length.
        List<int> excludeStarList = missionManager.LastLevelStarList;

        //对之前得星的LabeL应用颜色
        for (int i = 0; i < excludeStarList.Count; i++)
        {
            int lightIndex = excludeStarList[i];
            starDesLabels[lightIndex].applyGradient = true;
            grayStars[lightIndex].CustomMaterial = null;
        }

        //除开以前拿过的星，这一关拿到的星以进入播放列表
        for (int i = 0; i < starList.Count; i++)
        {
            int index = starList[i];

            // For example, with earlier stars {0} and this run's stars {0, 2}, star 0 is lit
            // immediately and only star 2 is queued for animation.
            if (!excludeStarList.Contains(index))
            {
                _starTweenList.Add(index);
            }
        }

        //获得之前的星星的信息
        LevelDifficultyConfig levelDifficultyConfig =
            Singleton<ConfigManager>.Instance.LevelDifficulty.GetLevelDifficutyConfig(
                missionManager.PreLevel,
                (int)missionManager.Difficulty);

        // Label i receives the text for condition i, so the label count must cover the number of
        // conditions.
        EvaluateCondition[] evaluateStarArray = levelDifficultyConfig.EvaluateStar;
        //获取之前的文本
        int[] levelSettingStrings = Singleton<ConfigManager>.Instance.LevelSetting.GetConfigById(1).StarString;

        int levelSettingStringId = 0;
        for (int i = 0; i < evaluateStarArray.Length; i++ )
        {
            // The condition type is 1-based into the StarString array of level setting 1; type 1
            // reads StarString[0]. That localized string is then formatted with the condition's
            // count.
            levelSettingStringId = levelSettingStrings[evaluateStarArray[i].type - 1];
            starDesLabels[i].text = string.Format(LanUtil.GetLanStr(levelSettingStringId), evaluateStarArray[i].count);
        }
    }

    //播放一颗星的动画
    private void PlayStarTween()
    {
        // _starTweenList holds star indices, so this reads the actual star to animate at the
        // current queue position.
        int index = _starTweenList[_starTweenIndex];
        starTweens[index].PlayForward();

        starDesLabels[index].applyGradient = true;

        _starTweenIndex++;

        // After the last queued star the timer reference is dropped, so a later CancelTimer leaves
        // that timer alone.
        if(_starTweenIndex == _starTweenList.Count)
        {
            _timeEvent = null;
        }
    }

    private void ClosePanel()
    {
        // Registered on closeTrigger's onClick in Awake.
        _selfOpenClosePanel.Close(false);
    }
}
