/*
 * Holds an actor's attack numbers: attack and crit are kept encrypted in private fields and
 * decoded on every read through the anti-cheat library's ObscuredInt.Decrypt, alongside a plain
 * damage bonus and the skill lists.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 角色攻击属性：攻击力、暴击率(万分比)以加密值保存，取值时解密(atk、abilityCrit 为 Inspector 里填的明文，
/// 由 ActorInitializer.EncryptBasicData 加密后存入)；另有最终增伤、
/// 主动技能列表、被动技能列表和被动技能的延迟偏移。
/// </summary>
[Serializable]
public class ActorAttackAttributes {

    private float _atk;
    private float _abilityCrit;
    public float atk;
    public float abilityCrit;
    public float finalDamagePct;
    public float passiveSkillDelayOffset;
    public List<Skill> skills = new List<Skill>();
    public List<PassiveSkillConfig> passiveSkills = new List<PassiveSkillConfig>();

    public float Atk {
        get {
            // The setter stores its value as given, so it expects the already encrypted number;
            // the getter truncates that value to int and decodes it.
            return ObscuredInt.Decrypt((int)_atk);
        }
        set {
            this._atk = value;
        }
    }

    public float AtkBeforeDecrypt {
        get {
            return _atk;
        }
    }

    /// <summary>
    /// 暴击率(0~1)，加密值按万分比保存
    /// </summary>
    public float AbilityCrit {
        get {
            // The decoded integer is in ten-thousandths: 2500 becomes 0.25.
            return ObscuredInt.Decrypt((int)_abilityCrit) * 0.0001f;
        }
        set {
            this._abilityCrit = value;
        }
    }

    public float AbilityCritBeforeDecrypt {
        get {
            return _abilityCrit;
        }
    }

    public float FinalDamagePct {
        get {
            return finalDamagePct;
        }
        set {
            finalDamagePct = value;
        }
    }
}
