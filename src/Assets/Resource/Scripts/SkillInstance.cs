/// <summary>
/// 角色身上的一个主动技能：技能槽、耗蓝、冷却、强化系数和释放时附加的韧性。
/// Tick 按当前灵力和耗蓝系数刷新技能状态(冷却中 / 灵力不足可同时成立)，
/// OnCastSkill 在释放时开始冷却。冷却按战斗时间(TimeManager.FixedTime)计算。
/// </summary>
public class SkillInstance {

    private int _id;
    private int _slot;
    private int _animatorSlot;
    private float _manaCost;
    private float _cd;
    private float _enhanceFactor;
    private float _additionalTenacity;
    /// <summary>
    /// The fixed-time moment when cooling ends; 0 means no cooldown is pending.
    /// </summary>
    private float _cdEndTime;
    private SkillState _skillState;

    public int Id {
        get { return _id; }
    }

    public int Slot {
        get { return _slot; }
    }

    /// <summary>
    /// 动画控制器中技能动画所在的槽(Skill{slot}_p{phase})
    /// </summary>
    public int AnimatorSlot {
        get { return _animatorSlot; }
        set { _animatorSlot = value; }
    }

    public float ManaCost {
        get { return _manaCost; }
    }

    public float EnhanceFactor {
        get { return _enhanceFactor; }
    }

    public float AdditionalTenacity {
        get { return _additionalTenacity; }
    }

    public SkillState SkillState {
        get { return _skillState; }
    }

    /// <summary>
    /// Also resets the cooldown end and the state, so a reused instance starts Ready with no
    /// cooldown.
    /// </summary>
    public void Init(int id, int slot, float manaCost, float cd, float enhanceFactor, float additionalTenacity) {
        _id = id;
        _slot = slot;
        _manaCost = manaCost;
        _cd = cd;
        _enhanceFactor = enhanceFactor;
        _additionalTenacity = additionalTenacity;
        _cdEndTime = 0f;
        _skillState = SkillState.Ready;
    }

    public void SetSkillState(SkillState state) {
        // Any state without the Cooling flag also drops the pending cooldown, so the next Tick
        // will not report Cooling again.
        if ((state & SkillState.Cooling) == 0) {
            _cdEndTime = 0f;
        }
        _skillState = state;
    }

    /// <summary>
    /// Rebuilds the state from Ready on every call, so each flag clears by itself once time passes
    /// or mana rises. Example: manaCost 20, ratio 1.5 and mana 25 give NotEnoughMp, because 25 &lt;
    /// 30.
    /// </summary>
    public void Tick(float mana, float ratio) {
        SkillState state = SkillState.Ready;
        if (Singleton<TimeManager>.Instance.FixedTime < _cdEndTime) {
            state |= SkillState.Cooling;
        }
        if (mana < _manaCost * ratio) {
            state |= SkillState.NotEnoughMp;
        }
        _skillState = state;
    }

    public void OnCastSkill(float mana, float ratio) {
        // With cd 0 the end time equals now, and Tick's strict "<" reports no Cooling.
        _cdEndTime = Singleton<TimeManager>.Instance.FixedTime + _cd;
        // Refreshes at once so Cooling shows right after the cast, without waiting for the next
        // Tick.
        Tick(mana, ratio);
    }
}
