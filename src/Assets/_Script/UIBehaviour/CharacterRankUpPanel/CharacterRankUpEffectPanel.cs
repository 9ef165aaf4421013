/*
 * Plays the rank-up effect screen for one character and then hands over to the stage-up attribute
 * panel. On open it reads the rank-up config for the character's current stage. Depending on its
 * RankupStage, it either shows the start effect or the body-change effect and delays the two
 * one-time effects, or, for None, hides both and lets the one-time effects spawn at once. It then
 * starts an unscaled timer that closes this panel. The close-start handler cancels any pending
 * timer, fills the attribute panel with the main player's pre-stage-up attributes, opens that
 * panel and cancels the UI manager's delayed pop-ups. Any close that raises the close-start event
 * therefore does the same handover.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class CharacterRankUpEffectPanel : MonoBehaviour
{
    //武将升阶阶段1的特效
    public GameObject startRankUpEffect;
    //武将升阶阶段2、3的特效
    public GameObject changeBodyRankUpEffect;
    //进阶成功的特效
    public OneTimeEffect effect08;
    //进阶失败的特效
    public OneTimeEffect effect09;
    //延迟显示通用特效
    public int delayShowCommonEffect;
    //特效上的人头
    public CharacterHeadIcon effectHeadIcon;
    //武将升阶后属性界面
    public OpenClosePanel stageUpAttributesPanel;
    //属性界面延迟显示
    public int delayShowAttributePanel;

    /// <summary>
    /// The script on stageUpAttributesPanel, fetched once in Awake and filled each time this panel
    /// starts closing.
    /// </summary>
    private StageUpAttributePanel _stageUpAttributes;
    private OpenClosePanel _openClose;

    private int _curCharId;

    /// <summary>
    /// Pending close timer, or null when none is scheduled.
    /// </summary>
    private TimerEvent _timerShowAttributePanel;

    private void Awake()
    {
        // A missing binding, or an attribute panel without its StageUpAttributePanel script, stops
        // setup before subscribing and leaves _openClose null.
        if (startRankUpEffect == null || changeBodyRankUpEffect == null || stageUpAttributesPanel == null
            || effectHeadIcon == null || effect08 == null || effect09 == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("CharacterRankUpEffectPanel bind error");
            return;
        }
        _stageUpAttributes = stageUpAttributesPanel.GetComponent<StageUpAttributePanel>();
        if (_stageUpAttributes == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("stageUpAttributesPanel not bind script");
            return;
        }
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        _openClose.OnCloseStartEvent += OnPanelStartClose;
    }

    private void OnDestroy()
    {
        if (_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnOpenStart;
            _openClose.OnCloseStartEvent -= OnPanelStartClose;
        }
    }

    private void OnOpenStart(object param)
    {
        // The parameter is unboxed with a direct cast, so it must be a boxed int; null or any
        // other type throws here.
        _curCharId = (int)param;
        UpdateEffect();
    }

    private void UpdateEffect()
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        Character curChar = mainPlayer.GetCharacterById(_curCharId);
        // stage is the character's stage at open time. The head icon below is drawn one stage
        // lower, and UpdateCharacterStage can later redraw it at the current stage.
        int stage = curChar.Stage;
        int configId = CharacterRankupConfig.GetConfigId(_curCharId, stage);
        CharacterRankupConfig config = Singleton<ConfigManager>.Instance.CharacterStage.GetConfigById(configId);
        RankUpStage rankupStage = (RankUpStage)config.RankupStage;
        // A None stage plays no stage effect, so the success and failure effects lose their delay
        // and spawn immediately.
        if (rankupStage == RankUpStage.None)
        {
            startRankUpEffect.SetActive(false);
            changeBodyRankUpEffect.SetActive(false);
            effect08.spawnDelay = 0;
            effect09.spawnDelay = 0;

        }
        else
        {
            effect08.spawnDelay = delayShowCommonEffect;
            effect09.spawnDelay = delayShowCommonEffect;
            startRankUpEffect.SetActive(rankupStage == RankUpStage.Start);
            changeBodyRankUpEffect.SetActive(rankupStage == RankUpStage.ChangeBody);
        }
        effectHeadIcon.UpdateHead(_curCharId, stage - 1, curChar.GrowthLevel, true);

        // Any earlier timer is cancelled first, so reopening never leaves two close timers
        // running.
        if (_timerShowAttributePanel != null)
        {
            _timerShowAttributePanel.Cancel();
            _timerShowAttributePanel = null;
        }
        // Example: with delayShowAttributePanel 2 and delayShowCommonEffect 1, a None stage closes
        // after 2 units and a Start or ChangeBody stage after 3, so the attribute panel also waits
        // out the effect delay.
        int delay = rankupStage == RankUpStage.None ? 
            delayShowAttributePanel : delayShowAttributePanel + delayShowCommonEffect;
        _timerShowAttributePanel = Singleton<TimerEventMgr>.Instance.Add(delay,
            ShowStageUpAttributesPanel, TimeType.Unscaled);
    }

    /// <summary>
    /// Redraws the effect's head icon at the character's current stage, replacing the one-lower
    /// stage drawn on open.
    /// </summary>
    public void UpdateCharacterStage()
    {
        Character curChar = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_curCharId);
        effectHeadIcon.UpdateHead(_curCharId, curChar.Stage, curChar.GrowthLevel, true);
    }

    /// <summary>
    /// The attribute panel is shown from OnPanelStartClose, so reaching the end of the delay only
    /// needs to start closing this panel.
    /// </summary>
    private void ShowStageUpAttributesPanel()
    {
        _openClose.ClosePanel();
    }

    private void OnPanelStartClose()
    {        
        // The timer is also cleared here, so a close started early does not trigger a second close
        // when the timer would have fired.
        if (_timerShowAttributePanel != null)
        {
            _timerShowAttributePanel.Cancel();
            _timerShowAttributePanel = null;
        }

        // The before values come from the main player's PreStageUpAttributes; the after values are
        // read inside UpdateStageUpAttributes from the character as it is now.
        _stageUpAttributes.UpdateStageUpAttributes(_curCharId, 
            CharacterChangedType.StageUp, Singleton<GameManager>.Instance.MainPlayer.PreStageUpAttributes);
        stageUpAttributesPanel.Open();

        // CharacterRankUpPanel subscribes to the UI manager's CancelDelayShowPopEvent and
        // refreshes itself when it is open, which pairs with this call.
        Singleton<UIManager>.Instance.CancelDelayShowPop();
    }
}
