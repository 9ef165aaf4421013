/*
 * Keeps two lists: permanent buffs added or levelled by id, and time-limited buffs whose end times
 * are stored against the BuffInfo reference. Every change goes through OnBuffChanged, which
 * records the buff and its previous level and enhance in one shared BuffUpdateState before raising
 * OnGlobalBuffChangedEvent. A single unscaled timer exists only while a time-limited buff is
 * active. Each tick removes expired buffs, stops the timer when none remain, and raises
 * TemporaryBuffTimeUpdateEvent.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 全局BUFF：对所有武将生效的系统buff(如灵魂共鸣组合的buff)，记录等级和强化(万分比)，登录时清空。
/// buff 的属性加成来自系统buff表：每级加成 * 等级 * (1 + 强化)。
/// 限时buff(如温泉的buff)另有到期时间：生效时每秒发出 TemporaryBuffTimeUpdateEvent，到期时移除。
/// </summary>
public class GlobalBuffManager : GameSystem
{
    public event Callback<GlobalBuffUpdateType, bool> OnGlobalBuffChangedEvent; // 变化类型，是否限时buff
    public event Callback TemporaryBuffTimeUpdateEvent; // 有限时buff时每秒

    private List<BuffInfo> _globalBuffList = new List<BuffInfo>();
    /// <summary>
    /// A new instance is made on the initial login; OnBuffChanged overwrites its fields on every
    /// change.
    /// </summary>
    private BuffUpdateState _lastBuffUpdateState;
    private CharacterAttributesExtras _temporaryGlobalAttributesExtras = new CharacterAttributesExtras();
    private List<BuffInfo> _timeLimitedGlobalBuffList = new List<BuffInfo>();
    /// <summary>
    /// Keyed by object reference, so only the BuffInfo instances stored in
    /// _timeLimitedGlobalBuffList have end times.
    /// </summary>
    private Dictionary<BuffInfo, float> _buffEndTimes = new Dictionary<BuffInfo, float>(); // 限时buff的到期时间(realtimeSinceStartup)
    /// <summary>
    /// Non-null only while at least one time-limited buff is active.
    /// </summary>
    private TimerEvent _timer;

    /// <summary>最近一次 buff 的变化</summary>
    public BuffUpdateState LastBuffUpdateState
    {
        get { return _lastBuffUpdateState; }
    }

    /// <summary>限时全局buff给出的额外属性(法力恢复、体力消耗等)；系统buff表只有六项基础属性，这些额外属性为 0</summary>
    public CharacterAttributesExtras TemporaryGlobalAttributesExtras
    {
        get { return _temporaryGlobalAttributesExtras; }
    }

    /// <summary>生效中的限时buff</summary>
    public List<BuffInfo> TimeLimitedGlobalBuffList
    {
        get { return _timeLimitedGlobalBuffList; }
    }

    /// <summary>限时buff的剩余秒数，不是生效中的限时buff时为 0</summary>
    public static float GetBuffLeftTime(BuffInfo buff)
    {
        float endTime;
        // Reads the dictionary of the manager held by GameManager, not of any other instance.
        if (buff == null || !Singleton<GameManager>.Instance.BuffMgr._buffEndTimes.TryGetValue(buff, out endTime))
        {
            return 0f;
        }
        // For example, an end time of 130 with 100 seconds since startup leaves 30; past the end
        // it is clamped to 0.
        return Mathf.Max(0f, endTime - Time.realtimeSinceStartup);
    }

    public override void OnLogin(bool isInit)
    {
        // Only the initial login clears buffs and stops the timer.
        if (!isInit)
        {
            return;
        }
        _globalBuffList.Clear();
        _lastBuffUpdateState = new BuffUpdateState();
        _timeLimitedGlobalBuffList.Clear();
        _buffEndTimes.Clear();
        StopTimer();
    }

    public BuffInfo GetTimeLimitBuffById(int id)
    {
        return _timeLimitedGlobalBuffList.Find(b => b.Id == id);
    }

    /// <summary>限时buff生效 leftTime 秒；已生效的同一buff改为新的到期时间</summary>
    public void AddTimeLimitBuff(BuffInfo buff, float leftTime)
    {
        // An active buff with the same id only gets a new end time. The passed object is not
        // stored and no change event is raised.
        BuffInfo old = GetTimeLimitBuffById(buff.Id);
        if (old != null)
        {
            _buffEndTimes[old] = Time.realtimeSinceStartup + leftTime;
            return;
        }
        _timeLimitedGlobalBuffList.Add(buff);
        _buffEndTimes[buff] = Time.realtimeSinceStartup + leftTime;
        // The timer is started once on unscaled time, matching realtimeSinceStartup, and is reused
        // for later buffs.
        if (_timer == null)
        {
            _timer = Singleton<TimerEventMgr>.Instance.Add(1, TimeLimitTick, 0, 1, TimeType.Unscaled);
        }
        OnBuffChanged(GlobalBuffUpdateType.Add, buff, 0, 0, true);
    }

    public bool HasBuff(int id)
    {
        return FindBuff(id) != null;
    }

    /// <summary>
    /// No duplicate check: a second AddBuff with the same id adds another entry, while FindBuff,
    /// HasBuff and BuffLevelUp see only the first.
    /// </summary>
    public void AddBuff(int id, int level)
    {
        BuffInfo buff = new BuffInfo();
        buff.Id = id;
        buff.Level = level;
        _globalBuffList.Add(buff);
        OnBuffChanged(GlobalBuffUpdateType.Add, buff, 0, 0, false);
    }

    /// <summary>buff 的等级变为 level</summary>
    public void BuffLevelUp(int id, int level)
    {
        BuffInfo buff = FindBuff(id);
        // A missing buff or an unchanged level raises no event.
        if (buff == null || buff.Level == level)
        {
            return;
        }
        int oldLevel = buff.Level;
        buff.Level = level;
        OnBuffChanged(GlobalBuffUpdateType.LevelUp, buff, oldLevel, buff.Enhance, false);
    }

    /// <summary>buff 在 level 级、强化 enhance(比例)时的属性加成</summary>
    public CharacterAttributesMin GetBuffAttributes(int id, int level, float enhance)
    {
        CharacterAttributesMin attributes = new CharacterAttributesMin();
        SystemBuffConfig config = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(id);
        if (config == null || config.Attributes == null)
        {
            return attributes;
        }
        // For example, level 3 with enhance 0.2 gives ratio 3.6, so a per-level value of 100 adds
        // 360.
        float ratio = level * (1f + enhance);
        AttributeTypeValueEx[] attributeValues = config.Attributes;
        for (int i = 0; i < attributeValues.Length; i++)
        {
            float value = attributeValues[i].value * ratio;
            // Types outside these six are ignored, and Sp is added to sta. A missing config or
            // attribute array gives all zeros.
            switch ((AttributeType)attributeValues[i].type)
            {
                case AttributeType.Hp:
                    attributes.hp += value;
                    break;
                case AttributeType.Atk:
                    attributes.atk += value;
                    break;
                case AttributeType.Mp:
                    attributes.mp += value;
                    break;
                case AttributeType.Sp:
                    attributes.sta += value;
                    break;
                case AttributeType.Def:
                    attributes.def += value;
                    break;
                case AttributeType.Crit:
                    attributes.crit += value;
                    break;
            }
        }
        return attributes;
    }

    private BuffInfo FindBuff(int id)
    {
        for (int i = 0; i < _globalBuffList.Count; i++)
        {
            if (_globalBuffList[i].Id == id)
            {
                return _globalBuffList[i];
            }
        }
        return null;
    }

    // 每秒：到期的限时buff移除
    private void TimeLimitTick()
    {
        // A buff at exactly 0 seconds left counts as expired. FindAll returns a new list, so
        // removing from the source list in the loop is allowed.
        List<BuffInfo> expired = _timeLimitedGlobalBuffList.FindAll(b => GetBuffLeftTime(b) <= 0f);
        for (int i = 0; i < expired.Count; i++)
        {
            _timeLimitedGlobalBuffList.Remove(expired[i]);
            _buffEndTimes.Remove(expired[i]);
            OnBuffChanged(GlobalBuffUpdateType.Remove, expired[i], expired[i].Level, expired[i].Enhance, true);
        }
        if (_timeLimitedGlobalBuffList.Count == 0)
        {
            StopTimer();
        }
        // Raised on every tick, including the one that stops the timer.
        if (TemporaryBuffTimeUpdateEvent != null)
        {
            TemporaryBuffTimeUpdateEvent();
        }
    }

    private void StopTimer()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    /// <summary>
    /// The event carries only the type and flag, so handlers read LastBuffUpdateState for the buff
    /// and its old values. Each new change overwrites them.
    /// </summary>
    private void OnBuffChanged(GlobalBuffUpdateType type, BuffInfo buff, int oldLevel, int oldEnhance, bool isTimeLimited)
    {
        _lastBuffUpdateState.buff = buff;
        _lastBuffUpdateState.oldLevel = oldLevel;
        _lastBuffUpdateState.oldEnhance = oldEnhance;
        if (OnGlobalBuffChangedEvent != null)
        {
            OnGlobalBuffChangedEvent(type, isTimeLimited);
        }
    }
}
