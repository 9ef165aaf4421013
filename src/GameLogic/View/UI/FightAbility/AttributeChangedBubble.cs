/*
 * Shows floating HUD text bubbles and a rolling fight-ability counter for the main player. Start
 * subscribes to game and UI events and registers Tick on an unscaled timer every TIME_INTERVAL
 * seconds. Each Tick counts down how long the counter stays visible and emits at most one queued
 * bubble. BubbleInfo objects move between a showing list and a cache list so they are reused
 * rather than recreated. An init delay, restarted at Start, on disable and on initial login, drops
 * bubbles and counter updates until it expires. Upgrade-driven gains wait on a separate timer that
 * a pop notice can fire early.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttributeChangedBubble : MonoBehaviour
{
    /// <summary>
    /// Tick period in seconds, and also the amount subtracted from _showFightAbilityTime on each
    /// tick, so the countdown tracks real unscaled time.
    /// </summary>
    public const float TIME_INTERVAL = 0.2f;

    [SerializeField]
    public UnifiedHudText defaultText;

    [SerializeField]
    public UnifiedHudText goldMultipyText;

    [SerializeField]
    public FightAbilityTextRoll fightAbilityTextRoll;
    
    [SerializeField]
    public List<EventDelegate> onFightAbilityChange = new List<EventDelegate>(); 

    [SerializeField]
    public List<EventDelegate> onFightAbilityChangeOver = new List<EventDelegate>(); 
    
    [SerializeField]
	public float increaseSpeed = 1f;
	
	[SerializeField]
    public float initDelay = 4f;

    [SerializeField]
	public float showFightAbilityTime = 2f;

    [SerializeField]
    public float showStageUpFightAbilityDelay = 8f;

    private TimerEvent _timerEvent;
    /// <summary>
    /// Absolute unscaled timestamp; bubbles and rolls are ignored while Time.unscaledTime is below
    /// it.
    /// </summary>
    private float _initDelay;
    /// <summary>
    /// Remaining visible time of the counter; zero or less means it is hidden.
    /// </summary>
    private float _showFightAbilityTime;
    //当前战力
    private float _preFightAbility;
    /// <summary>
    /// Delta held for a deferred roll; read when the delay timer fires or is cancelled by a pop
    /// notice.
    /// </summary>
    private float _fightAbilityDelta;
    //延时
    private TimerEvent _delayTimeEvent;

    private Vector3 _position = Vector3.zero;

    /// <summary>
    /// Pending bubbles; Tick takes from the end, so the most recently queued bubble is shown first.
    /// </summary>
    private List<BubbleInfo> _bubbleShowingList = new List<BubbleInfo>();

    /// <summary>
    /// Pool of spent BubbleInfo objects that ShowBubbleText takes from before creating new ones.
    /// </summary>
    private List<BubbleInfo> _bubbleCacheList = new List<BubbleInfo>();

    //用于临时存放全局BUFF的属性
    private CharacterAttributesMin _tempBuffAttributes = new CharacterAttributesMin();

	private void Start()
	{
        // A missing binding is only logged in debug builds; execution continues regardless.
        if (defaultText == null || goldMultipyText == null || fightAbilityTextRoll == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("AttributeChangedBubble component not bind");
            }
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnFightAbilityChangedEvent += OnFightAbilityChange;

        gameMgr.Exchange.OnExchangeResNoticeEvent += OnExchangeResNotice;

        UIManager uiManager = Singleton<UIManager>.Instance;
        uiManager.OnNewPopNoticeEvent += OnNewPopNotice;
        uiManager.CancelDelayShowPopEvent += OnCancelDelayShowPop;

        gameMgr.GameLoginEvent += OnGameLogin;

        // Unscaled time keeps the bubbles and the countdown running when Time.timeScale is
        // changed.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, TIME_INTERVAL, TimeType.Unscaled);
        _initDelay = Time.unscaledTime + initDelay;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Each manager is checked for null so teardown still cancels both timers.
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnFightAbilityChangedEvent -= OnFightAbilityChange;
            gameMgr.Exchange.OnExchangeResNoticeEvent -= OnExchangeResNotice;
            gameMgr.GameLoginEvent -= OnGameLogin;
        }
        UIManager uiManager = Singleton<UIManager>.Instance;
        if (uiManager != null)
        {
            uiManager.OnNewPopNoticeEvent -= OnNewPopNotice;
            uiManager.CancelDelayShowPopEvent -= OnCancelDelayShowPop;
        }
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
        if (_delayTimeEvent != null)
        {
            _delayTimeEvent.Cancel();
            _delayTimeEvent = null;
        }
    }
    
    private void OnDisable()
    {
        Clear();
    }

    private void OnGameLogin(bool isInit)
    {
        // Only the initial login resets the bubbles; other login events are ignored.
        if (!isInit)
        {
            return;
        }
        Clear();
    }

    /// <summary>
    /// Restarts the init delay and drops queued bubbles; the pool, the counter state and any
    /// pending delayed roll are kept.
    /// </summary>
    private void Clear()
    {
        _initDelay = Time.unscaledTime + initDelay;
        _bubbleShowingList.Clear();
    }

    /// <summary>
    ///   如果有提示永久增加战力的飘字,取消升级战力动画的延时立即执行
    /// </summary>
    private void OnCancelDelayShowPop()
    {
        // A pending deferred roll is shown at once with the stored delta; nothing happens if none
        // is pending.
        if (_delayTimeEvent != null)
        {
            _delayTimeEvent.Cancel();
            _delayTimeEvent = null;
            ShowFightAbilityTextRoll(_fightAbilityDelta);
        }
    }

    private void OnFightAbilityChange(int type)
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        // When the delta equals the whole fight ability, the update is ignored.
        if (mainPlayer.FightAbility == mainPlayer.FightAbilityDelta)
        {
            return;
        }
        // Only gains that round to a positive integer are shown; losses are silent.
        int fightAbilityDelta = MathUtil.RoundToInt(mainPlayer.FightAbilityDelta);

        if (fightAbilityDelta > 0)
        {
            // The reason is a bit mask; either upgrade bit defers the roll.
            if ((type & (int)AttributionChangeReason.ATTRIBUTION_CHANGE_REASON_ORIGIN_UPGRADE) != 0 ||
                (type & (int)AttributionChangeReason.ATTRIBUTION_CHANGE_REASON_STAGE_UPGRADE ) != 0 )
            {
                // Restarting the timer keeps only the latest delta: gains of 100 then 40 within
                // the delay show only 40.
                if (_delayTimeEvent != null)
                {
                    _delayTimeEvent.Cancel();
                    _delayTimeEvent = null;
                }        
                _fightAbilityDelta = fightAbilityDelta;
                _delayTimeEvent = Singleton<TimerEventMgr>.Instance.Add(showStageUpFightAbilityDelay, ShowStageUpFightAbilityTextRoll, TimeType.Unscaled);
            }
            else
            {		
                ShowFightAbilityTextRoll(fightAbilityDelta);  
            }      
        }
    }

    private void ShowStageUpFightAbilityTextRoll()
    {
        // Clearing the handle stops OnCancelDelayShowPop from rolling the same delta a second
        // time.
        if (_delayTimeEvent != null)
        {
            _delayTimeEvent.Cancel();
            _delayTimeEvent = null;
        }               
        ShowFightAbilityTextRoll(_fightAbilityDelta);
    }

    private void ShowFightAbilityTextRoll(float fightAbilityDelta)
    {
        // During the init delay the change is dropped and _preFightAbility stays as it was.
        if (_initDelay > Time.unscaledTime)
        {
            return;
        }
    
        // The counter accumulates while visible: with deltas 50 then 30 inside the window it rolls
        // 0→50, then 50→80.
        float attribute = _preFightAbility + fightAbilityDelta;
        fightAbilityTextRoll.UpdateTextRoll(attribute, increaseSpeed, _preFightAbility);
 
        _preFightAbility = attribute;

        // Show is called only when the counter is hidden; otherwise the visible window is simply
        // extended.
        if (_showFightAbilityTime <= 0f)
        {
            fightAbilityTextRoll.Show();
        }
        _showFightAbilityTime = showFightAbilityTime;

        EventDelegate.Execute(onFightAbilityChange);
    }

    private void HideFightAbilityTextRoll()
    {
        fightAbilityTextRoll.Hide();
        // Resetting to zero makes the next roll start from 0 and count up to that delta alone.
        _preFightAbility = 0f;

        EventDelegate.Execute(onFightAbilityChangeOver);
    }

    /// <summary>
    /// 战力值飘字的变化作为战力变化的一种情况
    /// </summary>
    /// <param name="character"></param>
    /// <param name="type"></param>
    private void OnCharacterAttributeChange(Character character, int type)
    {
        float fightAbility = character.FightAbilityDelta;

        // Zero deltas and deltas equal to the whole fight ability are skipped.
        if (fightAbility != 0 && fightAbility != character.FightAbility)
        {
            bool isfightAbilityChange = (type & ((int)AttributionChangeReason.ATTRIBUTION_CHANGE_REASON_MALL)) != 0 ||
                                        (type & ((int)AttributionChangeReason.ATTRIBUTION_CHANGE_REASON_FASHION)) != 0 ||
                                        (type & ((int)AttributionChangeReason.ATTRIBUTION_CHANGE_REASON_ORIGIN_UPGRADE)) != 0 ||
                                        (type & ((int)AttributionChangeReason.ATTRIBUTION_CHANGE_REASON_SOUL)) != 0 ||
                                        (type & ((int)AttributionChangeReason.ATTRIBUTION_CHANGE_REASON_GEM)) != 0;

            if (isfightAbilityChange)
            {
                // The cast truncates, so a delta of 12.9 is shown as 12.
                var content = string.Format(LanUtil.GetLanStr(3111), (int)fightAbility);
                ShowBubbleText(content, BubbleType.Common);
            }

            // Only origin upgrades and soul changes also list the individual attribute gains.
            bool isAttributeChange = (type & ((int)AttributionChangeReason.ATTRIBUTION_CHANGE_REASON_ORIGIN_UPGRADE)) != 0 ||
                                     (type & ((int)AttributionChangeReason.ATTRIBUTION_CHANGE_REASON_SOUL)) != 0;
            if (isAttributeChange)
            {
                CharacterAttributesMin attributesDelta = character.AttributesDelta;
                ShowAttributeUpgrade(attributesDelta, false);
            }
        }
    }

    private void Tick()
    {
        // With the default 2 seconds this takes about ten ticks before the counter is hidden.
        if (_showFightAbilityTime > 0f)
        {
            _showFightAbilityTime -= TIME_INTERVAL;
            if (_showFightAbilityTime <= 0f)
            {
                HideFightAbilityTextRoll();
            }
        }

        int infoCount = _bubbleShowingList.Count;
        if (infoCount == 0)
        {
            return;
        }
        BubbleInfo info = _bubbleShowingList[infoCount - 1];
        if (info.Type == BubbleType.Common)
        {
            defaultText.Add(info.Content, defaultText.defaultColor, defaultText.defaultFontScale, defaultText.defaultDuration, _position);
        }
        else
        {
            // The gold text component is given defaultText's colour, scale and duration.
            goldMultipyText.Add(info.Content, defaultText.defaultColor, defaultText.defaultFontScale, defaultText.defaultDuration, _position);
        }

        // The shown entry goes back to the pool for ShowBubbleText to reuse.
        _bubbleShowingList.RemoveAt(infoCount - 1);
        _bubbleCacheList.Add(info);
    }

    private void ShowBuffUpgrade()
    {
        GlobalBuffManager mgr = Singleton<GameManager>.Instance.BuffMgr;
        BuffUpdateState state = mgr.LastBuffUpdateState;
        BuffInfo info = state.buff;
        // Enhance values are scaled by 0.0001 before the lookup, so 2500 becomes 0.25.
        CharacterAttributesMin curAttributes = mgr.GetBuffAttributes(info.Id, info.Level, info.Enhance * 0.0001f);
        // A reused buffer holds the difference between the new and old buff attributes.
        _tempBuffAttributes.Clear();
        _tempBuffAttributes.Add(curAttributes);
        var oldLevel = state.oldLevel;
        // With no previous level the full buff attributes are shown as the gain.
        if (oldLevel > 0)
        {
            _tempBuffAttributes.Sub(mgr.GetBuffAttributes(info.Id, oldLevel, state.oldEnhance * 0.0001f));
        }

        ShowAttributeUpgrade(_tempBuffAttributes, true);
    }

    private void ShowBubbleText(string showText, BubbleType type = BubbleType.Common)
    {
        // Requests during the init delay and empty texts are discarded, not postponed.
        if (_initDelay > Time.unscaledTime || string.IsNullOrEmpty(showText))
        {
            return;
        }

        // The last cached entry is reused when there is one; a new one is created only when the
        // pool is empty.
        BubbleInfo info = null;
        int count = _bubbleCacheList.Count;
        if (count > 0)
        {
            info = _bubbleCacheList[count - 1];
            _bubbleCacheList.RemoveAt(count - 1);
        }
        else
        {   
            info = new BubbleInfo();
        }
        info.Reset(showText, type);
        _bubbleShowingList.Add(info);
    }

    //属性飘字
    private void ShowAttributeUpgrade(CharacterAttributesMin attributesDelta, bool isGlobal)
    {
        string showText = null;
        string language = null;

        // Rounded stats need at least 1 so they never show as 0; crit is formatted unrounded, so
        // any positive value shows.
        if (attributesDelta.atk >= 1)
        {
            // isGlobal picks the buff wording instead of the character wording for the same stat.
            language = isGlobal ? LanUtil.GetLanStr(3107) : LanUtil.GetLanStr(3102);
            showText = string.Format(language, MathUtil.RoundToInt(attributesDelta.atk));
            ShowBubbleText(showText);
        }
        if (attributesDelta.def >= 1)
        {
            language = isGlobal ? LanUtil.GetLanStr(3108) : LanUtil.GetLanStr(3103);
            showText = string.Format(language, MathUtil.RoundToInt(attributesDelta.def));
            ShowBubbleText(showText);
        }
        if (attributesDelta.crit > 0)
        {
            language = isGlobal ? LanUtil.GetLanStr(3110) : LanUtil.GetLanStr(3105);
            showText = string.Format(language, attributesDelta.crit);
            ShowBubbleText(showText);
        }
        if (attributesDelta.hp >= 1)
        {
            language = isGlobal ? LanUtil.GetLanStr(3106) : LanUtil.GetLanStr(3101);
            showText = string.Format(language, MathUtil.RoundToInt(attributesDelta.hp));
            ShowBubbleText(showText);
        }
        if (attributesDelta.sta >= 1)
        {
            language = isGlobal ? LanUtil.GetLanStr(3109) : LanUtil.GetLanStr(3104);
            showText = string.Format(language, MathUtil.RoundToInt(attributesDelta.sta));
            ShowBubbleText(showText);
        }
    }

    //技能飘字(主角技能升级也飘字)
    private void OnSoulAbilityChange(int charId, int soulAbilityId, SoulAbilityChange type)
    {
        // Only levelling up or activation shows text; other change kinds are ignored.
        if (type == SoulAbilityChange.LevelUp || type == SoulAbilityChange.Active)
        {
            SoulAbilityConfig config = Singleton<ConfigManager>.Instance.SoulAbility.GetConfigById(soulAbilityId);
            if (config == null)
            {
                return;
            }

            var effectType = (SoulAbilityEffectType) config.EffectType;

            // Buff-type abilities show no description text here.
            if (effectType != SoulAbilityEffectType.Buff)
            {
                var showText = LanUtil.GetLanStr(config.Desc);
                ShowBubbleText(showText);
            }
        }
    }

    /// <summary>
    /// 时装
    /// </summary>
    /// <param name="girlId"></param>
    /// <param name="dressId"></param>
    private void OnNewDressActive(int girlId, int dressId)
    {
        var dressConfig = Singleton<ConfigManager>.Instance.GirlConfig;
        var charConfig = dressConfig.GetConfigById(girlId);
        var showText = charConfig.Name;
        // The girl's localized name is inserted into the dress text; dressId is not read.
        ShowBubbleText(string.Format(LanUtil.GetLanStr(3131), LanUtil.GetLanStr(showText)));
    }

    /// <summary>
    /// 兑换
    /// </summary>
    /// <param name="type"></param>
    /// <param name="count"></param>
    /// <param name="ratio"></param>
    private void OnExchangeResNotice(ExchangeType type, int count, int ratio)
    {
        //积分兑换金币暴击状态
        if (type == ExchangeType.INTEGRAL && ratio > 1)
        {
            // Integral exchanges with a multiplier above 1 show both count and ratio.
            ShowBubbleText(string.Format(LanUtil.GetLanStr(2316), count, ratio), BubbleType.Exchange);
        }
        else
        {
            // Otherwise only the count is shown, with separate wording for integral and other
            // exchange types.
            ShowBubbleText(string.Format(LanUtil.GetLanStr((int)(type == ExchangeType.INTEGRAL ? 2315 : 2314)), count), BubbleType.Exchange);
        }
    }


    private void OnNewPopNotice(string notice)
    {
        ShowBubbleText(notice, BubbleType.Common);
    }

    /// <summary>
    /// Mutable so pooled instances can be refilled through Reset instead of being recreated.
    /// </summary>
    public class BubbleInfo
    {
        private BubbleType _type;
        private string _content;

        public BubbleType Type
        {
            get
            {
                return _type;
            }
        }

        public string Content
        {
            get
            {
                return _content;
            }
        }

        public void Reset(string text, BubbleType type = BubbleType.Common)
        {
            _type = type;
            _content = text;
        }
    }

    /// <summary>
    /// Chooses which HUD text component Tick sends the bubble to.
    /// </summary>
    public enum BubbleType
    {
        Common = 0,
        Exchange,
    }
}
