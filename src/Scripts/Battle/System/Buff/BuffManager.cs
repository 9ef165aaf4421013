/*
 * Loads the buff templates, keyed by id, from the BuffConfig text asset and hands out working
 * copies of them. LoadTemplateAsync reads the text and queues its parsing as a GameInitializer
 * task whose id is kept in AsyncTaskId. LoadTemplate then waits for that task, returns if the
 * table already exists, or parses synchronously. GetTemplate, IsNegativeBuff and CreateInstance
 * all read the table, so one of the loads must have run first. CreateInstance prefers instances
 * handed back through ReleaseInstance, matched by runtime type, and that pool is emptied whenever
 * a new level starts loading.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;

using Newtonsoft.Json;

public class BuffManager : Singleton<BuffManager> {
    /// <summary>
    /// Template for each buff id, null until a load finishes; LoadTemplate uses the null to tell
    /// whether loading is still needed. Templates are never handed out directly, since
    /// CreateInstance returns copies.
    /// </summary>
    Dictionary<int, Buff> _buffTemplateDict;

    /// <summary>
    /// Released instances waiting for reuse, kept in release order; CreateInstance takes the first
    /// one whose runtime type matches.
    /// </summary>
    List<Buff> _cachedBuffList = new List<Buff>();

    int _curBuffId;

    /// <summary>
    /// Id of the pending background load, or 0 when none is pending; LoadTemplateCallback sets it
    /// back to 0 after filling the table.
    /// </summary>
    int _asyncTaskId;

    public int CurBuffId {
        get { return _curBuffId; }
        set { _curBuffId = value; }
    }

    protected override void Awake() {
        base.Awake();

        // Pooled instances belong to the running level, so the pool is dropped as soon as the next
        // level starts loading.
        Singleton<LevelManager>.Instance.LevelStartLoadingEvent += OnLevelUnload;
    }

    protected override void OnDestroy() {
        // Checked for null because the LevelManager may already be gone when this object is torn
        // down.
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null) {
            levelMgr.LevelStartLoadingEvent -= OnLevelUnload;
        }

        base.OnDestroy();
    }

    void OnLevelUnload( string newLevel ) {
        _cachedBuffList.Clear();
    }

    public int AsyncTaskId {
        get { return _asyncTaskId; }
        // Written through Interlocked.Exchange because LoadTemplateCallback clears it from inside
        // the queued task while LoadTemplate reads it.
        set { Interlocked.Exchange(ref _asyncTaskId, value); }
    }

    public void LoadTemplateAsync() {
        float prepareTime = Time.realtimeSinceStartup;
        string buffText = Singleton<ResourceManager>.Instance.LoadTextAsset("BuffConfig");

        if (Global.LOG) {
            Debug.Log(string.Format("Finish load buff text, elapsed: {0}, start async load!", Time.realtimeSinceStartup - prepareTime));
        }
        // The text is read here and passed to the task as its context, so only the JSON parsing
        // runs inside the task.
        AsyncTaskId = Singleton<GameInitializer>.Instance.AddAsyncTask(LoadTemplateCallback, buffText);
    }

    void LoadTemplateCallback( object threadContext ) {
        string content = threadContext as string;
        LoadTemplateFromJson(content);

        // Cleared only after the dictionary is assigned, so a caller that then sees 0 finds the
        // table already present.
        AsyncTaskId = 0;
    }

    void LoadTemplateFromJson( string json ) {
        JsonSerializerSettings setting = new JsonSerializerSettings();
        // TypeNameHandling.Auto reads type names stored in the JSON, so each entry comes back as
        // its concrete Buff subclass; SaveTemplateConfig writes with the same setting.
        setting.TypeNameHandling = TypeNameHandling.Auto;

        _buffTemplateDict = JsonConvert.DeserializeObject<Dictionary<int, Buff>>(json, setting);
        // A null result is replaced with an empty table, so later lookups miss and log instead of
        // failing on a null dictionary.
        if (_buffTemplateDict == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("Failed to load buff template!");
            }
            _buffTemplateDict = new Dictionary<int, Buff>();
        }

        foreach (KeyValuePair<int, Buff> pair in _buffTemplateDict) {
            Buff buff = pair.Value;
            // Every template has Encrypt called once, right after loading and before any copy is
            // made from it.
            buff.Encrypt();
        }
    }

    public void LoadTemplate() {
        int prepareAsyncTask = AsyncTaskId;
        // A pending background load is waited on instead of starting a second parse; once the wait
        // ends, the task has filled the table.
        if (prepareAsyncTask != 0) {
            Singleton<GameInitializer>.Instance.WaitForAsyncTask(prepareAsyncTask);
            return;
        }

        // Already loaded, so repeated calls do nothing.
        if (_buffTemplateDict != null) {
            return;
        }

        float prepareTime = Time.realtimeSinceStartup;
        string buffText = Singleton<ResourceManager>.Instance.LoadTextAsset("BuffConfig");

        LoadTemplateFromJson(buffText);

        if (Global.LOG) {
            Debug.Log(string.Format("Finish load buff config, elapsed: {0}", Time.realtimeSinceStartup - prepareTime));
        }
    }

    public Buff GetTemplate( int id ) {
        Buff buff = null;
        // An unknown id returns null, with a warning in debug builds; IsNegativeBuff and
        // CreateInstance treat null as no buff.
        if (!_buffTemplateDict.TryGetValue(id, out buff)) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Invlalid buff {0}!", id));
            }
        }
      
        return buff;
    }

    public bool IsNegativeBuff( int id ) {
        Buff template = GetTemplate(id);
        if (template == null) {
            return false;
        }

        // Only the Negative bit is tested, so other bits in Flag do not affect the answer.
        return (template.Flag & (int)BuffFlag.Negative) != 0;
    }

    public Buff CreateInstance( int id ) {
        Buff buff = GetTemplate(id);
        if (buff == null) {
            return null;
        }

        Type buffType = buff.GetType();
        // Finds the first pooled instance of exactly the template's runtime type; a subclass
        // instance does not match its base type.
        for (int i = 0, icnt = _cachedBuffList.Count; i < icnt; ++i) {
            Buff cachedBuff = _cachedBuffList[i];
            if (cachedBuff.GetType() == buffType) {
                // Same type but another id: for example, a pooled AttributeChangeBuff with id 9
                // requested as id 11 has template 11's data copied into it through
                // DeepClone(Buff). With the same id, the pooled object is returned as it is.
                if (cachedBuff.Id != (int)id) {
                    buff.DeepClone(cachedBuff);
                } else {
                    // Just do nothing, reuse cachedBuff directly
                }
                // Removing it before returning keeps one instance from being handed out twice.
                // Returning inside the loop also keeps the stored count icnt from going stale.
                _cachedBuffList.RemoveAt(i); 
               
                return cachedBuff;
            }
        }

        // With no pooled match, a fresh copy is made, so callers never change the shared template.
        return buff.DeepClone();
    }

    public void ReleaseInstance( Buff buff ) {
        // The pool does not check for duplicates, so each instance must be released only once or
        // two owners could receive it.
        _cachedBuffList.Add(buff);
    }

    /// <summary>
    /// Builds sample templates keyed by their ids and writes them as the BuffConfig text file, in
    /// the same JSON form the loaders read.
    /// </summary>
    void SaveTemplateConfig() {
        Dictionary<int, Buff> dict = new Dictionary<int, Buff>();

        // Each array holds one entry per level, which the buffs read at index Level - 1.
        float[] buffValue = new float[] { 0.04f, 0.05f, 0.06f };
        Buff buff = new BasisManaHurtRecoverBuff(1, null, 102, 1, 0, buffValue);
        dict.Add(buff.Id, buff);

        buff = new BasisManaHitRecoverBuff(2, null, 102, 1, 0, buffValue);
        dict.Add(buff.Id, buff);

        buff = new BasisManaRecoverBuff(3, null, 102, 1, 0, buffValue, true, 2f, 1.0f);
        dict.Add(buff.Id, buff);

        float[] buffDuration = new float[] { 4, 5, 6 };
        buff = new HoldBuff(4, buffDuration, 102, 1, 0);
        dict.Add(buff.Id, buff);

        buff = new FreezeBuff(5, buffDuration, 102, 1, 0);
        dict.Add(buff.Id, buff);

        buff = new StunBuff(6, buffDuration, 102, 1, 0);
        dict.Add(buff.Id, buff);

        float[] buffValue2 = new float[] { 4, 5, 6 };
        HpBuff.Values[] ones = 
        {
            new HpBuff.Values(4.0f ,0.0f),
            new HpBuff.Values(5.0f, 0.0f),
            new HpBuff.Values(6.0f, 0.0f)
        }; 

        buff = new HpBuff(7, null, 102, 1, 0, ones, ValueChangeType.Absolute);
        dict.Add(buff.Id, buff);

        HpBuff.Values[] others = 
        {
            new HpBuff.Values(0.4f ,0.0f),
            new HpBuff.Values(0.5f, 0.0f),
            new HpBuff.Values(0.6f, 0.0f)
        }; 
        buff = new HpBuff(8, null, 102, 1, 0, others, ValueChangeType.Relative);
        dict.Add(buff.Id, buff);

        buff = new AttributeChangeBuff(9, null, 102, 1, 0, buffValue2, AttributeChangeBuff.AttributeType.Atk);
        dict.Add(buff.Id, buff);

        buff = new AttributeChangeBuff(10, null, 102, 1, 0, buffValue, AttributeChangeBuff.AttributeType.AtkPct);
        dict.Add(buff.Id, buff);

        buff = new AttributeChangeBuff(11, null, 102, 1, 0, buffValue2, AttributeChangeBuff.AttributeType.Def);
        dict.Add(buff.Id, buff);

        buff = new AttributeChangeBuff(12, null, 102, 1, 0, buffValue, AttributeChangeBuff.AttributeType.DefPct);
        dict.Add(buff.Id, buff);

        buff = new StaRecoverSpeedBuff(13, null, 102, 1, 0, buffValue);
        dict.Add(buff.Id, buff);

        buff = new ManaRecoverSpeedBuff(14, null, 102, 1, 0, buffValue2);
        dict.Add(buff.Id, buff);

        BuffValue[] ones2 = 
        {
            new BuffValue(0.30f, 0.30f, 20),
            new BuffValue(0.30f, 0.30f, 21),
            new BuffValue(0.30f, 0.30f, 22)
        };

        buff = new MpCostRatioBuff(15, null, 102, 1, 0, ones2);
        dict.Add(buff.Id, buff);

        buff = new StaCostRatioBuff(16, null, 102, 1, 0, buffValue);
        dict.Add(buff.Id, buff);

        buff = new TenacityBuff(17, null, 102, 1, 0, buffValue);
        dict.Add(buff.Id, buff);

        buff = new SlowDownBuff(18, null, 102, 1, 0, buffValue);
        dict.Add(buff.Id, buff);

        buff = new FinalDamagePctBuff(19, null, 102, 1, 0, ones2);
        dict.Add(buff.Id, buff);

        buff = new CritDamagePctBuff(20, null, 102, 1, 0, ones2);
        dict.Add(buff.Id, buff);

        buff = new HpRecoverEnhancementBuff(21, null, 102, 1, 0, ones2);
        dict.Add(buff.Id, buff);

        buff = new FinalMitigationPctBuff(22, null, 102, 1, 0, ones2);
        dict.Add(buff.Id, buff);

        buff = new AttributeChangeBuffEx(23, null, 102, 1, 0, ones2, AttributeChangeBuffEx.Type.Atk, ValueChangeType.Absolute);
        dict.Add(buff.Id, buff);

        HitRecoverHpBuff.Type type = HitRecoverHpBuff.Type.Hit;
        // The type values are combined as flags, so this buff covers both Hit and DOT.
        type |= HitRecoverHpBuff.Type.DOT;
        buff = new HitRecoverHpBuff(24, null, 102, 1, 0, ones2, type);
        dict.Add(buff.Id, buff);

        DOTBuff.Values[] dot = { new DOTBuff.Values { abs = 100, relative = 0.1f, max = 400 },
                                 new DOTBuff.Values { abs = 200, relative = 0.2f, max = 500 },
                                 new DOTBuff.Values { abs = 300, relative = 0.3f, max = 600 }};
        buff = new DOTBuff(25, null, 102, 1, 0, dot, ValueChangeType.Absolute);
        dict.Add(buff.Id, buff);



        JsonSerializerSettings setting = new JsonSerializerSettings();
        setting.TypeNameHandling = TypeNameHandling.Auto;

        string json = JsonConvert.SerializeObject(dict, Formatting.Indented, setting);
        ResourceManager.SaveTextFile("BuffConfig", json, ".txt");
    }
}
