/*
 * Runs a scrolling ticker of chat preview messages on a label inside a panel, and opens the chat
 * panel when its trigger is clicked. Each time the owning OpenClosePanel starts opening, the code
 * cancels any running tween and wait timer, loads the current preview text, returns the label to
 * its start position and begins the cycle. The cycle alternates between two methods.
 * ShowPoolRewardInfo either pauses on a timer or swaps in the next message. OnPoolRewardAutoRoll
 * picks the next move and drives one reusable DOTween tweener, whose completion calls back into
 * ShowPoolRewardInfo. The label's position relative to its start position is the only state that
 * decides which step comes next.
 */
using UnityEngine;

using DG.Tweening;

public class MainSceneChatPreview : MonoBehaviour {
    /// <summary>
    /// 瑙﹀彂鎵撳紑鑱婂ぉ妗嗙殑闅愬舰鎸夐挳
    /// </summary>
    public UIEventTrigger chatTrigger;
    /// <summary>
    /// 璺戠殑鏁板瓧label
    /// </summary>
    public UILabel labelPoolRewardInfo;
    /// <summary>
    /// This single tweener is reused for every move. It is built with auto-kill off so ChangeValues
    /// can restart it, and it is set to null whenever it is killed so the next move builds a new
    /// one.
    /// </summary>
    private DG.Tweening.Tweener _showingTweener;

    /// <summary>
    /// 姣忔婊氬姩涓棿闂撮殧
    /// </summary>
    public int moveDistance = 30;

    /// <summary>
    /// 婊氬姩鐨勭紦鏇茬嚎
    /// </summary>
    public DG.Tweening.Ease rollEase = DG.Tweening.Ease.Linear;

    /// <summary>
    /// 姣忚搴忕粨鏉熷悗鍋滅暀鐨勬椂闂?
    /// </summary>
    public float stopTime = 0.8f;

    /// <summary>
    /// 婊氬姩閫熷害
    /// </summary>
    public float rollSpeedX = 60.0f;
    public float rollSpeedY = 60.0f;

    /// <summary>
    /// 婊氬姩鍖哄煙瀹?
    /// </summary>
    public float panelRegionWidth = 271;

    /// <summary>
    /// Holds the pending pause before the next move so it can be cancelled when the cycle stops or
    /// a move begins.
    /// </summary>
    private TimerEvent _showingWaitTimer;
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Start position captured in Awake. Every branch of the cycle compares against it, and the
    /// slide-in of a new message always ends here.
    /// </summary>
    private Vector3 _labelDefaultLocalPos = Vector3.zero;
    private UILabelEmoji _labelEmoji;

    void Awake() {
        if (labelPoolRewardInfo == null || chatTrigger == null) {
            if (Global.DEBUG) {
                Debug.LogError("MillionPoolRewardInfoPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        _labelDefaultLocalPos = labelPoolRewardInfo.transform.localPosition;
        _labelEmoji = labelPoolRewardInfo.GetComponent<UILabelEmoji>();

        EventDelegate.Add(chatTrigger.onClick, OnOpenChatPanel);
    }

    void OnDestroy() {
        if (_openClosePanel != null) {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        // Stops the tween and the timer so neither calls back into this destroyed component.
        CancelShowPoolRewardInfo();
    }

    private void OnOpenStart(object param) {
        // Cancelling first keeps a reopen from running two cycles side by side.
        CancelShowPoolRewardInfo();
        InitPoolRewardInfo();
    }
    
    /// <summary>
    /// 绗竴娆″垵濮嬪寲濂栨睜淇℃伅鍥捐鍐呭閽堢梾
    /// </summary>
    private void InitPoolRewardInfo() {
        SetRewardLabelContent();

        // Resetting the position makes ShowPoolRewardInfo treat this as a pause at rest rather
        // than a new roll.
        labelPoolRewardInfo.transform.localPosition = _labelDefaultLocalPos;
        ShowPoolRewardInfo();
    }

    /// <summary>
    /// 璁剧疆涓€涓閬嶫abe鐨勫唴瀹?
    /// </summary>
    private void SetRewardLabelContent() {
        string rawString = GetPoolRewardString();
        _labelEmoji.InitLabel(rawString);
    }

    /// <summary>
    /// 鍋滄婊氬姩
    /// </summary>
    private void CancelShowPoolRewardInfo() {
        if (_showingTweener != null) {
            DG.Tweening.TweenExtensions.Kill(_showingTweener, false);
            _showingTweener = null;
        }
        if (_showingWaitTimer != null) {
            _showingWaitTimer.Cancel();
            _showingWaitTimer = null;
        }
    }

    private void ShowPoolRewardInfo() {
        Vector3 labelLocalPosition = labelPoolRewardInfo.transform.localPosition;

        // 淇濊瘉閬嶅巻鍒板悗鏃犵剰琚鍏抽棴濡傛灉宸茬粡婊氬姩瀹岃繖涓€杞?
        bool isNewRoll = labelLocalPosition.y > _labelDefaultLocalPos.y;
        // A label above its start position has just scrolled the old message out. The next message
        // is loaded here, or the panel is closed when ChatMgr has none. Otherwise the label is at
        // rest and waits first. Example: with stopTime 0.8 it waits 0.8 s at the start, but only
        // 0.4 s after a horizontal slide has changed x.
        if (isNewRoll) {
            ChatMgr chatMgr = Singleton<GameManager>.Instance.ChatMgr;
            if (chatMgr.HasPreviewInfo) {
                // 璁剧疆涓嬩竴鏉＄豢鑹蹭俊鎭?
                SetRewardLabelContent();
            } else {
                _openClosePanel.ClosePanel();
            }

            OnPoolRewardAutoRoll();
        } else {
            bool isNotMoveX = (labelPoolRewardInfo.transform.localPosition.x == _labelDefaultLocalPos.x);
            float waitTime = isNotMoveX ? stopTime : stopTime * 0.5f;
            _showingWaitTimer = Singleton<TimerEventMgr>.Instance.Add(waitTime, OnPoolRewardAutoRoll, TimeType.Unscaled);
        }
    }

    private string GetPoolRewardString() {
        ChatMgr chatMgr = Singleton<GameManager>.Instance.ChatMgr;
        return chatMgr.GetPreviewChatInfo().content;
    }

    /// <summary>
    /// 婊氬姩璺戦┈鐏?
    /// </summary>
    private void OnPoolRewardAutoRoll() {
        // The timer reference is cleared because this may be the timer's own callback. A closed
        // panel ends the cycle here.
        if (_showingWaitTimer != null) {
            _showingWaitTimer.Cancel();
            _showingWaitTimer = null;
        }
        if (!_openClosePanel.IsOpened) {
            return;
        }

        Vector3 localPosition = labelPoolRewardInfo.transform.localPosition;

        // 浼樺厛浠庡乏寰€鍙冲拰浠庝笂寰€涓嬭甯?
        float toX = localPosition.x;
        float toY = localPosition.y;

        float newDuration = 0;
        // This is the slide-in after a scroll-out. Example with start (0,0) and moveDistance 30:
        // the label sits at y 30, is snapped to (0,-30), and tweens up to (0,0) in 30/60 = 0.5 s
        // with the new text.
        if (toY > _labelDefaultLocalPos.y) {
            toY -= moveDistance * 2;
            toX = _labelDefaultLocalPos.x;
            labelPoolRewardInfo.transform.localPosition = new Vector3(_labelDefaultLocalPos.x, toY, localPosition.z);
            // Re-read so the tween starts from the snapped position, not from where the old text
            // left off.
            localPosition = labelPoolRewardInfo.transform.localPosition;
            toY += moveDistance;
            newDuration = moveDistance / rollSpeedY;
        }
        // scrollView 鍖哄煙瀹藉害灏忎簬label 璁板繂鍖洪兘鏄敤x瑙勯亹label瀹藉害
        else if (Mathf.Abs(toY - _labelDefaultLocalPos.y) < 0.5f && toX == _labelDefaultLocalPos.x && labelPoolRewardInfo.width > panelRegionWidth) {
            float moveDis = labelPoolRewardInfo.width - panelRegionWidth;
            toX -= moveDis;
            newDuration = moveDis / rollSpeedX;
        } else {
            // Otherwise the current text scrolls up by moveDistance. On completion y is above
            // start, so the next message is loaded.
            toY += moveDistance;
            newDuration = moveDistance / rollSpeedY;
        }

        Vector3 rollTargetLocalPosition = new Vector3(toX, toY, localPosition.z);
        // The tweener is built once and then re-aimed, so OnRollComplete stays attached for every
        // move.
        if (_showingTweener == null) {
            _showingTweener = labelPoolRewardInfo.transform.DOLocalMove(rollTargetLocalPosition, newDuration).SetEase(rollEase).SetAutoKill(false).OnComplete(OnRollComplete);
        } else {
            _showingTweener.ChangeValues(localPosition, rollTargetLocalPosition, newDuration);
            _showingTweener.Play();
        }

    }

    /// <summary>
    /// 婊氬姩璺戦┈鐏渪trigger close
    /// </summary>
    private void OnRollComplete() {
        // A panel closed mid-move ends the cycle instead of starting the next step.
        if (!_openClosePanel.IsOpened) {
            return;
        }
        
        ShowPoolRewardInfo();
    }

    /// <summary>
    /// 寮€鍚亰澶╅潰鏉?
    /// </summary>
    private void OnOpenChatPanel() {
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        // The chat panel's type and exclusive flag come from the Chat system entry, and it opens
        // only while a MainSceneUIManager instance exists.
        if (mainSceneUIMgr != null) {
            SystemItem systemItem = mainSceneUIMgr.GetSystemInfo(SystemType.Chat);
            SceneSingleton<MainSceneUIManager>.Instance.OpenPanel(systemItem.panelType, systemItem.isExclusive);
        }
    }

}
