/*
 * Shows combat warnings for one bound actor: a low-health overlay, plus defence-broken,
 * skill-cooldown, low-MP and dash-failure messages. SetActor subscribes to the actor's events and
 * its attack component's events. UnBindPlayer removes those subscriptions on a new actor, on
 * death, when the panel starts closing and on destruction. Message widgets raised by failures are
 * kept in _activeStateList in trigger order and stacked vertically, with the newest at initPosY.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class WarningPanel : MonoBehaviour
{
    public UIPlayTween mpLowTween;
    public UIPlayTween spLowTween;
    public UIPlayTween skillCDTween;
    public UIPlayTween hpLowTween;
    public UIWidget hpLowRoot;
    public UIPlayTween defenceBrokenTween;
    public UILabel spLowLable;
    /// <summary>
    /// Vertical spacing between stacked message widgets, applied in Reposition.
    /// </summary>
    public float offsetY;
    public float initPosY;

    private UIWidget mpLowWidget;
    private UIWidget spLowWidget;
    private UIWidget skillCDWidget;

    private ActorBasicState _actor;
    private ActorAttackState _attacker;
    private bool _isHpLowTriggered;
    /// <summary>
    /// Health fraction below which the low-health overlay shows, taken from the global setting
    /// scaled by 0.0001.
    /// </summary>
    private float _lowHpTrigger;

    /// <summary>
    /// Message widgets in the order they were last triggered; the last entry is the newest.
    /// </summary>
    private List<UIWidget> _activeStateList = new List<UIWidget>();

    OpenClosePanel _selfOpenClosePanel;

    void Awake()
    {
        if (mpLowTween == null ||
            spLowTween == null ||
            skillCDTween == null ||
            hpLowTween == null ||
            defenceBrokenTween == null ||
            spLowLable == null ||
            hpLowRoot == null)
        {
            if (Global.DEBUG) Debug.LogError("Bind Error: bind objects can not be null.");
            return;
        }

        mpLowWidget   = mpLowTween.GetComponent<UIWidget>();
        spLowWidget   = spLowTween.GetComponent<UIWidget>();
        skillCDWidget = skillCDTween.GetComponent<UIWidget>();

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnCloseStartEvent += OnPanelCloseStart;
    }

    void Start()
    {
        GlobalSetting globalSetting = ConfigManager.Instance.GlobalSetting.GetConfigById(1);
        // A setting of 2000 gives 0.2, so the overlay appears below 20 percent health.
        _lowHpTrigger = globalSetting.LowHp * 0.0001f;
        hpLowRoot.alpha = 0.004f; // that means, the warning panel will not cover game scene even it is set to alpha 1.0f by design.
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnCloseStartEvent -= OnPanelCloseStart;
        }

        UnBindPlayer();
    }

    void OnPanelCloseStart()
    {
        UnBindPlayer();
    }

    public void SetActor(ActorBasicState actor)
    {
        // Any previous actor is unbound first, so passing null leaves the panel subscribed to
        // nothing.
        UnBindPlayer();

        if(actor == null)
            return;

        _actor = actor;
        _attacker = actor.Attack;
        if (_actor != null)
        {
            // After subscribing, OnHealthChanged is called once with a zero delta so the overlay
            // reflects the new actor's current health.
            _actor.OnHealthChangedEvent += OnHealthChanged;
            _actor.OnDashFailedEvent += OnDashFailed;
            _actor.OnDefenceBrokenEvent += OnDefenceBroken;
            _actor.OnDeadEvent += OnPlayerDead;
            //Broadcast
            OnHealthChanged(0f, ActorBasicState.HpChangeMiscType.Default);
        }
        if (_attacker != null)
        {
            _attacker.OnCastSkillFailedEvent += OnCastSkillFailed;
        }
    
    }

    void OnPlayerDead(ActorBasicState actor)
    {
        UnBindPlayer();
    }

    void OnHealthChanged(float delta, ActorBasicState.HpChangeMiscType type)
    {
        // Health is rounded up before dividing. With Health 19.2 and MaxHealth 100, 20/100 gives
        // 0.2, which is not below a 0.2 trigger, so the overlay stays off.
        int curHp = Mathf.CeilToInt(_actor.Health);
        float maxHp = _actor.MaxHealth;
        float hpRate = curHp/maxHp;
        IsHpLowTriggered = hpRate < _lowHpTrigger;

        // At exactly zero health the overlay is dimmed again after the setter above may have
        // raised it for a zero rate; the flag itself stays true.
        if (_actor.Health == 0)
        {
            hpLowRoot.alpha = 0.004f;
        }
    }

    bool IsHpLowTriggered
    {
        set
        {
            // Repeated values return early, so the tween plays only on a change from off to on.
            if(_isHpLowTriggered == value)
                return;

            _isHpLowTriggered = value;
            if (_isHpLowTriggered)
            {
                hpLowRoot.alpha = 1f;
                hpLowTween.Play(true);
            }
            else
            {
                hpLowRoot.alpha = 0.004f;
            }
        }
    }

    void OnCastSkillFailed(SkillState skillState)
    {
        // Cooling is checked first, so a failure carrying both flags shows only the cooldown
        // message.
        if ((skillState & SkillState.Cooling) != 0)
        {
            skillCDTween.Play(true);
            CreateState(skillCDWidget);
            return;
        }
        if ((skillState & SkillState.NotEnoughMp) != 0)
        {
            mpLowTween.Play(true);
            CreateState(mpLowWidget);
            return;
        }
    }

    void OnDashFailed(DashFailedType failedType)
    {
        string dashConditionStr = string.Empty;
        // Other failure types leave the label empty but still play the message.
        if (failedType == DashFailedType.SelfSpState)
        { dashConditionStr = LanUtil.GetLanStr(3851); }
        if (failedType == DashFailedType.NotEnoughSp)
        { dashConditionStr = LanUtil.GetLanStr(3852); }

        spLowLable.text = dashConditionStr;
        spLowTween.Play(true);
        CreateState(spLowWidget);
    }

    void OnDefenceBroken(bool isBroken)
    {
        // No effect plays for the unbroken case or while the actor is dying.
        if (isBroken && !_actor.IsDying)
        {
            defenceBrokenTween.Play(true);
        }
    }

    void UnBindPlayer()
    {
        if (_actor != null)
        {
            _actor.OnHealthChangedEvent -= OnHealthChanged;
            _actor.OnDashFailedEvent -= OnDashFailed;
            _actor.OnDefenceBrokenEvent -= OnDefenceBroken;
            _actor.OnDeadEvent -= OnPlayerDead;
            _actor = null;
        }
        if (_attacker != null)
        {
            _attacker.OnCastSkillFailedEvent -= OnCastSkillFailed;
            _attacker = null;
        }
    }

    void CreateState(UIWidget widget)
    {
        // A widget that is already listed is moved to the end rather than added twice, so it
        // becomes the newest.
        int index = _activeStateList.IndexOf(widget);
        if (index >= 0)
        {
            _activeStateList.RemoveAt(index);
        }
        _activeStateList.Add(widget);
        Reposition();
    }

    void Reposition()
    {
        // With one entry nothing is moved, so a single message keeps its current position.
        if (_activeStateList.Count <= 1)
            return;
        int count = _activeStateList.Count;
        for (int index = 0; index < count; index++)
        {
            UIWidget element = _activeStateList[index];
            // The newest entry sits at initPosY and each older one sits offsetY further away. With
            // three entries, initPosY 0 and offsetY 30, they land at 60, 30 and 0.
            element.transform.localPosition = new Vector3(0, (initPosY + offsetY * (count - index - 1)), 0);

        }
    }
}
