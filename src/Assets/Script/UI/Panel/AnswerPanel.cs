/*
 * Runs a quiz screen. Each AnswerItem shows one answer, marks it right or wrong, and raises its
 * key when clicked. AnswerPanel wires those items and the reward rows to AnswerMgr. Clicks go to
 * the manager as requests, and the panel redraws when the manager raises its events. Every
 * manager-event handler returns early unless the OpenClosePanel reports the panel open, so opening
 * the panel rebuilds everything from manager state. After an answer, `_isShowingResult` blocks new
 * clicks and redraws until a `resultTime` timer loads the next question. Subscriptions made in
 * Awake are removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 答题答案
/// </summary>
public class AnswerItem : MonoBehaviour
{
    public UIButton btnAnswer;
    public UILabel labelDes;
    public GameObject errorImg;
    public GameObject rightImg;

    public event Callback<int> AnswerEvent;

    /// <summary>
    /// Holds the answer's language key. The same value is used as the displayed text id and
    /// compared against the right key.
    /// </summary>
    private int _key;
    public int Key
    {
        get
        {
            return _key;
        }
    }

    private void Awake()
    {
        // Missing bindings are only logged, and only when Global.DEBUG is set. Awake still goes on
        // to subscribe to the button.
        if (btnAnswer == null || labelDes == null || errorImg == null || rightImg == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogError("AnswerItem component not bind!");
            }
        }

        EventDelegate.Add(btnAnswer.onClick, OnAnswer);
    }

    /// <summary>
    /// If the round is complete and this item holds the manager's LastKey, it redraws its marked
    /// result, so reopening after the final question keeps the outcome visible. Otherwise the item
    /// returns to an enabled, unmarked state.
    /// </summary>
    public void Init(int key,int rightKey,Color disableColorRight,Color disbaleColorError)
    {
        _key = key;
        labelDes.text = LanUtil.GetLanStr(key);
        AnswerMgr mgr = GameManager.Instance.AnswerMgr;
        if (mgr.IsCompleteCurRound() && this._key == mgr.LastKey)
        {
            ShowResult(rightKey,disableColorRight,disbaleColorError);
        }
        else
        {
            btnAnswer.isEnabled = true;
            rightImg.SetActive(false);
            errorImg.SetActive(false);
        }
    }

    /// <summary>
    /// Disables the button so a marked answer can't be clicked again, and tints it by correctness.
    /// For example, key 5 with rightKey 5 shows rightImg and disableColorRight; key 7 shows
    /// errorImg and the error tint.
    /// </summary>
    public void ShowResult(int rightKey,Color disableColorRight,Color disbaleColorError)
    {
        bool isRight = this._key == rightKey;
        rightImg.SetActive(isRight);
        errorImg.SetActive(!isRight);
        btnAnswer.disabledColor = isRight ? disableColorRight : disbaleColorError;
        btnAnswer.isEnabled = false;
    }

    /// <summary>
    /// Does nothing when no handler is subscribed. AnswerPanel subscribes in its Awake.
    /// </summary>
    private void OnAnswer()
    {
        if (AnswerEvent != null)
        {
            AnswerEvent(this._key);
        }
    }

}

public class AnswerPanel : MonoBehaviour
{
    public Color rightDisableColor;
    public Color errorDisableColor;
    public UILabel labelLeftTime;
    public UILabel labelIndex;
    public UILabel labelDes;
    public UIButton btnReset;
    public UILabel labelCompleteRound;
    public List<AnswerItem> answerList;
    public List<AnswerRewardItem> rewardItemList;
    public GameObject answerRoot;
    public GameObject answerLockRoot;
    public GameObject countDownRoot;
    public UILabel OpenTime;

    /// <summary>
    /// Seconds a shown result stays before the next question loads, counted in unscaled time.
    /// </summary>
    public float resultTime = 1f;

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Set while a result is on screen and the timed ResetAnswer is pending. OnAnswer ignores
    /// clicks and OnAnswerKeyChanged ignores changes until ResetAnswer clears it.
    /// </summary>
    private bool _isShowingResult;

    private void Awake()
    {
        if (btnReset == null || labelIndex == null || labelDes == null || labelCompleteRound == null || labelLeftTime == null || answerRoot == null || answerLockRoot == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogError("AnswerPanel component not bind!");
            }
        }

        EventDelegate.Add(btnReset.onClick, OnReset);

        _openClosePanel = gameObject.GetComponent<OpenClosePanel>();
        // Each open triggers a full redraw through OnPanelOpenStart.
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        for (int i = 0; i < this.answerList.Count; i++)
        {
            this.answerList[i].AnswerEvent += OnAnswer;
        }

        for (int i = 0; i < this.rewardItemList.Count; i++)
        {
            this.rewardItemList[i].GetEvent += OnGetReward;
        }

        AnswerMgr mgr = GameManager.Instance.AnswerMgr;
        mgr.InitAnswerInfoEvent += OnInitAnswerInfo;
        mgr.AnswerRewardEvent += OnAnswerReward;
        mgr.TickEvent += OnTick;
        mgr.AnswerKeyChangedEvent += OnAnswerKeyChanged;
        mgr.AnswerStateChangedEvent += OnAnswerStateChanged;
    }

    private void OnDestroy()
    {
        for (int i = 0; i < this.answerList.Count; i++)
        {
            this.answerList[i].AnswerEvent -= OnAnswer;
        }

        for (int i = 0; i < this.rewardItemList.Count; i++)
        {
            this.rewardItemList[i].GetEvent -= OnGetReward;
        }

        if(_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        // The GameManager instance is checked for null because it may already be gone when the
        // panel is destroyed.
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.AnswerMgr.InitAnswerInfoEvent -= OnInitAnswerInfo;
            gameMgr.AnswerMgr.AnswerRewardEvent -= OnAnswerReward;
            gameMgr.AnswerMgr.TickEvent -= OnTick;
            gameMgr.AnswerMgr.AnswerKeyChangedEvent -= OnAnswerKeyChanged;
            gameMgr.AnswerMgr.AnswerStateChangedEvent -= OnAnswerStateChanged;
        }
    }

    private void OnTick()
    {
        if (!_openClosePanel.IsOpened) return;

        UpdateTime();
    }

    private void OnAnswerStateChanged()
    {
        if (!_openClosePanel.IsOpened) return;

        UpdateAnswerState();
    }

    /// <summary>
    /// Swaps the answer area for the lock overlay. Only when answering is allowed are the
    /// completion label and reset button refreshed.
    /// </summary>
    private void UpdateAnswerState()
    {
        bool canAnswer = GameManager.Instance.AnswerMgr.CanAnswer;

        if (canAnswer)
        {
            answerRoot.SetActive(true);
            answerLockRoot.SetActive(false);
            SetAnswerInfo();
        }
        else
        {
            answerRoot.SetActive(false);
            answerLockRoot.SetActive(true);
        }
    }

    /// <summary>
    /// Only hides the countdown once OpenLeftTimetKey reaches 0. Showing it again is left to
    /// JugeAnsweIsOpen on the next open.
    /// </summary>
    private void UpdateTime()
    {
        float leftTime = GameManager.Instance.AnswerMgr.AnswerLeftTime;
        labelLeftTime.text = string.Format(LanUtil.GetLanStr(129994), leftTime.TimeToString4());

        if (GameManager.Instance.AnswerMgr.OpenLeftTimetKey <= 0)
        {
            countDownRoot.SetActive(false);
        }

        OpenTime.text = string.Format(LanUtil.GetLanStr(3230), GameManager.Instance.AnswerMgr.OpenLeftTimetKey.TimeToString4());

    }

    /// <summary>
    /// Clears a result flag left over from before closing; a pending ResetAnswer returns at its
    /// IsOpened check while the panel is closed. JugeAnsweIsOpen runs before UpdateTime, so
    /// UpdateTime can still hide the countdown it showed.
    /// </summary>
    private void OnPanelOpenStart(object param)
    {
        _isShowingResult = false;
        JugeAnsweIsOpen();
        UpdateAnswerState();
        UpdateTime();
        InitReward();
        ResetAnswer();
    }

    /// <summary>
    /// Shows the countdown only while opening time remains. Both other branches hide it, and when
    /// no branch matches, the visibility is left unchanged.
    /// </summary>
    private void JugeAnsweIsOpen()
    {
        AnswerMgr answerMgr = GameManager.Instance.AnswerMgr;

        if (answerMgr.OpenLeftTimetKey > 0)
        {
            countDownRoot.SetActive(true);
        }
        else if (answerMgr.OpenLeftTimetKey == 0 && answerMgr.AnswerLeftTime == 0)
        {

            countDownRoot.SetActive(false);
        }
        else if (answerMgr.AnswerLeftTime > 0)
        {
            countDownRoot.SetActive(false);
        }
    }

    /// <summary>
    /// preAnswerId is the question id before the change. Suppose question 12 was answered and the
    /// manager now holds 13 with AnswerNumber 1. The picked item and the right answer of 12 are
    /// marked, and 13 loads after resultTime seconds. If the round is complete, the marks stay and
    /// no timer is set. With no answers yet, or an unchanged id, the current question is redrawn at
    /// once.
    /// </summary>
    private void OnAnswerKeyChanged(int preAnswerId)
    {
        if (!_openClosePanel.IsOpened) return;
        if (_isShowingResult) return;

        AnswerMgr mgr = GameManager.Instance.AnswerMgr;

        bool isComplete = mgr.IsCompleteCurRound();
        if (mgr.AnswerNumber != 0 && preAnswerId != mgr.AnswerId)
        {
            ShowResult(preAnswerId);
            if (!isComplete)
            {
                _isShowingResult = true;
                Singleton<TimerEventMgr>.Instance.Add(resultTime, ResetAnswer, TimeType.Unscaled);
            }
        }
        else
        {
            ResetAnswer();
        }
    }

    /// <summary>
    /// The reset button appears only after the round is complete, and is enabled while Round is
    /// below examSetting.Count. For example, with Count 3 and Round 3 it is visible but disabled.
    /// </summary>
    private void SetAnswerInfo()
    {

        AnswerMgr mgr = GameManager.Instance.AnswerMgr;

        if (!mgr.CanAnswer) return;

        bool isComplete = mgr.IsCompleteCurRound();

        labelCompleteRound.gameObject.SetActive(isComplete);

        ExamSetting examSetting = AnswerMgr.GetExamSetting();

        if (isComplete)
        {
            btnReset.gameObject.SetActive(true);
            btnReset.isEnabled = mgr.Round < examSetting.Count;
        }
        else
        {
            btnReset.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loads the current question from config, clears the result flag, and initialises item i with
    /// the i-th key of AnswerKeyList. answerList needs at least as many items as that list has
    /// keys.
    /// </summary>
    private void ResetAnswer()
    {
        if (!_openClosePanel.IsOpened) return;

        this._isShowingResult = false;

        AnswerMgr mgr = GameManager.Instance.AnswerMgr;

        if (!mgr.CanAnswer) return;

        int answerId = mgr.AnswerId;
        ExamQuestionConfig examQuestionConfig = ConfigManager.Instance.ExamQuestionConfig.GetConfigById(answerId);
        if (examQuestionConfig == null) return;

        ExamSetting examSetting = AnswerMgr.GetExamSetting();
        btnReset.isEnabled = mgr.Round < examSetting.Count;
        labelDes.text = LanUtil.GetLanStr(examQuestionConfig.Question);

        // Shows one past the number answered, capped at the exam's Number. For example, with
        // Number 10 and AnswerNumber 10 it shows 10, not 11.
        int curIndex = Mathf.Min(AnswerMgr.GetExamSetting().Number,mgr.AnswerNumber + 1);
        this.labelIndex.text = string.Format(LanUtil.GetLanStr(129991), curIndex);

        List<int> keyList = mgr.AnswerKeyList;
        for (int i = 0; i < keyList.Count; i++)
        {
            answerList[i].Init(keyList[i],mgr.GetRightKey(answerId),rightDisableColor,errorDisableColor);
        }
    }


    /// <summary>
    /// Pairs config entries with reward rows by position. If the counts differ, no row is
    /// initialised at all.
    /// </summary>
    private void InitReward()
    {
        List<ExamRewardConfig> rewardConfigList = ConfigManager.Instance.ExamRewardConfig.ConfigList;
        if (rewardConfigList.Count != rewardItemList.Count)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("rewardConfigList:{0} can't mathch rewardItemList:{1}", rewardConfigList.Count, rewardItemList.Count));
            }
            return;
        }

        for (int i = 0; i < rewardConfigList.Count; i++)
        {
            rewardItemList[i].Init(rewardConfigList[i].ID);
        }
    }

    private void OnInitAnswerInfo()
    {
        if (!_openClosePanel.IsOpened) return;

        UpdateAnswerState();
        InitReward();
    }

    /// <summary>
    /// Marks only the item the player picked (LastKey) and the item holding the right key; other
    /// items keep their current look. When the pick is right, both tests hit the same item, which
    /// is marked right.
    /// </summary>
    private void ShowResult(int preAnswerId)
    {
        ExamQuestionConfig examQuestionConfig = ConfigManager.Instance.ExamQuestionConfig.GetConfigById(preAnswerId);
        if(examQuestionConfig == null) return;

        int curKey = GameManager.Instance.AnswerMgr.LastKey;
        for (int i = 0; i < answerList.Count; i++)
        {
            AnswerItem item = answerList[i];
            if (item.Key == curKey || item.Key == examQuestionConfig.Right)
            {
                item.ShowResult(examQuestionConfig.Right, rightDisableColor,errorDisableColor);
            }
        }
    }

    private void OnAnswerReward(List<ItemInfo> list)
    {
        if (!_openClosePanel.IsOpened) return;

        UIManager uiMgr = Singleton<UIManager>.Instance;
        // The reward list is passed on only if the reward panel actually opened.
        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
            RewardPanel rewardPanel = panel.GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(list);
        }
    }

    /// <summary>
    /// Nothing changes locally here. The redraw follows when the manager raises AnswerKeyChanged.
    /// </summary>
    private void OnAnswer(int key)
    {
        if (this._isShowingResult) return;

        GameManager.Instance.AnswerMgr.ReqAnswer(key);
    }

    private void OnGetReward(int id)
    {
        GameManager.Instance.AnswerMgr.ReqAnswerReward(id);
    }

    private void OnReset()
    {
        GameManager.Instance.AnswerMgr.ReqResetAnswer();
    }

    public void ClosePanel()
    {
        MainSceneUIManager UIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (UIMgr != null)
        {
            UIMgr.ClosePanel(PanelType.AnswerPanel);
        }
    }
}
