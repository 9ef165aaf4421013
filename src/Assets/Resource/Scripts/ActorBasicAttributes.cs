/*
 * Holds an actor's stat values. ActorBasicAttributes keeps plain public fields alongside four
 * private backing values (initial health, max health, mana, defence). Those four are stored
 * exactly as set and exposed through properties that decrypt them with ObscuredInt, while the
 * BeforeDecrypt properties return the stored form. ActorAdditionalAttributes is a value-type set
 * of extra amounts that Clear resets to zero.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class ActorBasicAttributes {

    /// <summary>
    /// These private floats hold encoded ints that only the properties below read; the public
    /// fields with similar names are separate values.
    /// </summary>
    private float _initialHealth = 1000f;
    private float _maxHealth = 1000f;
    private float _defence;
    private float _maxMana = 1000f;
    public float initialHealth = 1000f;
    public float maxHealth = 1000f;
    public float maxMana = 1000f;
    public int prefabId = 1;
    public float maxStamina = 100f;
    public float mpRecoverSpeed = 6f;
    public float mpHurtRecover = 10f;
    public float mpCostRatio = 1f;
    public float spRecoverSpeedPct = 0.05f;
    public float spRecoverInterval = 3f;
    public float spDashCostPct = 0.1f;
    public float spDefenceCostPct = 1f;
    public float spCostRatio = 1f;
    public float maxTenacity = 1f;
    public float maxFloatingValue = 100f;
    public float restrainInjuredRatio = 0.05f;
    public float defence;
    public int id;
    public int stage;
    public int growthLevel;
    public float mpHitRecover;
    public float finalMitigationPct;
    public float Defence{
        // Truncates the stored float to int before decrypting, so the setter must be given an
        // encrypted int value for this getter to yield the intended number.
        get{ return ObscuredInt.Decrypt((int)_defence); }
        set{ _defence = value; }
    }
    public float critResistance;
    public int soulPressStage;
    public int skeletonStage;
    public int staticHp;
    public int maxStaticHp;

    public float InitialHealth {
        get {
            return ObscuredInt.Decrypt((int)_initialHealth);
        }
        set {
            this._initialHealth = value;
        }
    }

    public float MaxHealth {
        get {
            int hp = ObscuredInt.Decrypt((int)_maxHealth);
            // Clamps to at least 1: a decrypted 0 or -5 returns 1, and the warning is logged only
            // when Global.DEBUG is set.
            if (hp < 1) {
                if(Global.DEBUG) {
                    Debug.LogWarning(string.Format("Invalid MaxHealth:{0}", hp));
                }
                hp = 1;
            }
            return hp;
        }
        set {
            this._maxHealth = value;
        }
    }

    /// <summary>
    /// Returns the stored value without decrypting, so it can be passed straight into another
    /// instance's setter.
    /// </summary>
    public float MaxHealthBeforeDecrypt {
        get {
            return _maxHealth; 
        }
    }

    public float InitialHealthBeforeDecrypt {
        get {
            return _initialHealth; 
        }
    }

    public float MaxManaBeforeDecrypt {
        get {
            return _maxMana; 
        }
    }

    public float DefenceBeforeDecrypt {
        get {
            return _defence;
        }
    }

    public float MaxMana {
        get {
            return ObscuredInt.Decrypt((int)this._maxMana);
        }
        set {
            this._maxMana = value;
        }
    }
}

[Serializable]
public struct ActorAdditionalAttributes {
    public float defence;
    public float finalMitigationPct;
    public float mpRecoverSpeed;
    public float mpCostRatio;
    public float spRecoverSpeedPct;
    public float spCostRatio;
    public float hpRecoverEnhancement;
    public float finalMitigationAttackHurtPct;
    public float finalMitigationDotHurtPct;
    public float finalMitigationSoulPressHurtPct;

    /// <summary>
    /// Sets all ten fields to zero, the ratio fields included.
    /// </summary>
    public void Clear() {
        defence = 0.0f;
        finalMitigationPct = 0.0f;

        finalMitigationAttackHurtPct = 0.0f;
        finalMitigationDotHurtPct = 0.0f;
        finalMitigationSoulPressHurtPct = 0.0f;

        mpRecoverSpeed = 0f;
        mpCostRatio = 0f;
        spRecoverSpeedPct = 0f;
        spCostRatio = 0f;
        hpRecoverEnhancement = 0f;
    }
}
