/*
 * Value-type summary of a fighter: config id, stage, growth level, power and support skill. Set
 * records these values and marks the fighter as a player when the character config knows the id;
 * otherwise it is looked up as a monster. Set also queues a resource preload for the id and stage.
 * The getters then read the portrait resource and localized name from the matching config.
 */
using UnityEngine;

public struct FighterMin
{
    private int _id;
    private int _stage;
    private int _growthLevel;
    private float _fightPower;
    private int _supportSkillId;
    private int _supportSkillLevel;
    private bool _isPlayer;

    public void Set(int id, int stage = 0, int growthLevel = 0, float power = 0,int supportSkillId = 0,int supportSkillLevel = 0)
    {
        _id = id;
        _stage = stage;
        _growthLevel = growthLevel;
        _fightPower = power;
        _supportSkillId = supportSkillId;
        _supportSkillLevel = supportSkillLevel;
        // Decides which config table later lookups use; ids absent from the character config are
        // treated as monsters.
        _isPlayer = (Singleton<ConfigManager>.Instance.Character.FindConfigById(_id) != null);
        // Each Set call queues a preload task for this id and stage.
        Singleton<ActorResourceManager>.Instance.AddPreLoadTask(id, stage);
    }

    public void Clear()
    {
        // A cleared value reads as id 0 and as a non-player.
        _id = 0;
        _stage = 0;
        _growthLevel = 0;
        _fightPower = 0;
        _supportSkillId = 0;
        _supportSkillLevel = 0;
        _isPlayer = false;
    }

    public int Id
    {
        get
        {
            return _id;
        }
    }

    public int Stage
    {
        get
        {
            return _stage;
        }
    }

    public int GrowthLevel
    {
        get
        {
            return _growthLevel;
        }
    }

    public float FighterPower
    {
        get
        {
            return _fightPower;
        }
        set
        {
            _fightPower = value;
        }
    }

    public int SupportSkillId
    {
        get
        {
            return _supportSkillId;
        }
    }
    public int SupportSkillLevel
    {
        get
        {
            return _supportSkillLevel;
        }
    }

    public int GetPortraitResId()
    {
        // Returns 0 when the matching config is missing.
        int resId = 0;
        if (_isPlayer)
        {
            CharacterConfig cc = Singleton<ConfigManager>.Instance.Character.GetConfigById(_id);
            if (cc != null)
            {
                resId = cc.ResourceId;
            }
        }
        else
        {
            MonsterConfig cc = Singleton<ConfigManager>.Instance.MonsterConfig.GetConfigById(_id);
            if (cc != null)
            {
                resId = cc.ResourceId;
            }
        }
        return resId;
    }

    public string GetFighterName()
    {
        // A missing config leaves nameId at 0, which is still passed to LanUtil.
        int nameId = 0;
        if (_isPlayer)
        {
            CharacterConfig cc = Singleton<ConfigManager>.Instance.Character.GetConfigById(_id);
            if (cc != null)
            {
                nameId = cc.Name;
            }
        }
        else
        {
            MonsterConfig cc = Singleton<ConfigManager>.Instance.MonsterConfig.GetConfigById(_id);
            if (cc != null)
            {
                nameId = cc.Name;
            }
        }
        return LanUtil.GetLanStr(nameId);
    }
}
