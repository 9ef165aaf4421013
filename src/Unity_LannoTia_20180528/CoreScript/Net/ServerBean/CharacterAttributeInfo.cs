/*
 * Carries a fighting character's full stat block and skill sets. Serialize writes 26 ints in
 * declaration order: the character id and stage levels, hp, mp and sta, attack and defence
 * figures, and the per-ten-thousand ratios. It then writes four lists, each prefixed by a 16-bit
 * count: active skills as SkillInfo beans, and passive, resonance and skeleton skills as
 * FightSkillInfo beans. Deserialize reads the same sequence back, so any new stat must go in at
 * the same position in both methods. Lists are exposed by reference through getter and setter
 * pairs.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 战斗角色属性 </summary>
public class CharacterAttributeInfo : IMessageSerialize {
	private int _characterId;
	private int _stage;
	private int _growthLevel;
	private int _soulPressStage;
	private int _skeletonStage;
	/// <summary>
	/// Current and maximum values are separate ints. Nothing here keeps _hp at or below _maxHp, or
	/// _staticHp at or below _maxStaticHp.
	/// </summary>
	private int _hp;
	private int _maxHp;
	private int _staticHp;
	private int _maxStaticHp;
	private int _mp;
	private int _sta;
	private int _atk;
	private int _def;
	private int _crit;
	private int _maxTenacity;
	private int _maxFloatingValue;
	private int _mpRecoverSpeed;
	private int _mpHurtRecover;
	private int _mpHitRecover;
	/// <summary>
	/// Per-ten-thousand fields divide by 10000: a stored 5000 stands for 0.5 (50%) and 10000 for
	/// 1.0 (100%).
	/// </summary>
	private int _mpCostRatio; // 万分比
	private int _spRecoverSpeedPct; // 万分比
	/// <summary>
	/// Unlike its neighbours, this field carries no per-ten-thousand marking; this class does not
	/// set its unit.
	/// </summary>
	private int _spRecoverInterval;
	private int _spDashCostPct; // 万分比
	private int _spDefenceCostPct; // 万分比
	private int _spCostRatio; // 万分比
	/// <summary>
	/// The last scalar on the wire; the skill-list counts follow straight after it.
	/// </summary>
	private int _restrainInjuredRatio; // 万分比
	/// <summary>
	/// Active skills use SkillInfo while the other three lists use FightSkillInfo, so each list
	/// must be read with the same bean type it was written with.
	/// </summary>
	private List<SkillInfo> _activeSkills = new List<SkillInfo>();
	private List<FightSkillInfo> _passiveSkills = new List<FightSkillInfo>();
	private List<FightSkillInfo> _resonanceSkills = new List<FightSkillInfo>();
	private List<FightSkillInfo> _skeletonSkill = new List<FightSkillInfo>();
	/// <summary>
	/// The constructor leaves every int at 0 and every list empty, so a new instance serializes as
	/// 26 zeros followed by four zero counts.
	/// </summary>
	public CharacterAttributeInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _stage);
		SerializeUtils.WriteInt(stream, _growthLevel);
		SerializeUtils.WriteInt(stream, _soulPressStage);
		SerializeUtils.WriteInt(stream, _skeletonStage);
		SerializeUtils.WriteInt(stream, _hp);
		SerializeUtils.WriteInt(stream, _maxHp);
		SerializeUtils.WriteInt(stream, _staticHp);
		SerializeUtils.WriteInt(stream, _maxStaticHp);
		SerializeUtils.WriteInt(stream, _mp);
		SerializeUtils.WriteInt(stream, _sta);
		SerializeUtils.WriteInt(stream, _atk);
		SerializeUtils.WriteInt(stream, _def);
		SerializeUtils.WriteInt(stream, _crit);
		SerializeUtils.WriteInt(stream, _maxTenacity);
		SerializeUtils.WriteInt(stream, _maxFloatingValue);
		SerializeUtils.WriteInt(stream, _mpRecoverSpeed);
		SerializeUtils.WriteInt(stream, _mpHurtRecover);
		SerializeUtils.WriteInt(stream, _mpHitRecover);
		SerializeUtils.WriteInt(stream, _mpCostRatio);
		SerializeUtils.WriteInt(stream, _spRecoverSpeedPct);
		SerializeUtils.WriteInt(stream, _spRecoverInterval);
		SerializeUtils.WriteInt(stream, _spDashCostPct);
		SerializeUtils.WriteInt(stream, _spDefenceCostPct);
		SerializeUtils.WriteInt(stream, _spCostRatio);
		SerializeUtils.WriteInt(stream, _restrainInjuredRatio);
		// Each list is written as a short count followed by its beans. A list must stay at or
		// below 32767 entries for its count to round-trip.
		SerializeUtils.WriteShort(stream, (short)_activeSkills.Count);
		foreach (SkillInfo i__activeSkills in _activeSkills) {
			SerializeUtils.WriteBean(stream, i__activeSkills);
		}
		// Passive, resonance and skeleton skills follow in that fixed order. All three are
		// FightSkillInfo, so a reordering would not be caught by type and would put skills into
		// the wrong list.
		SerializeUtils.WriteShort(stream, (short)_passiveSkills.Count);
		foreach (FightSkillInfo i__passiveSkills in _passiveSkills) {
			SerializeUtils.WriteBean(stream, i__passiveSkills);
		}
		SerializeUtils.WriteShort(stream, (short)_resonanceSkills.Count);
		foreach (FightSkillInfo i__resonanceSkills in _resonanceSkills) {
			SerializeUtils.WriteBean(stream, i__resonanceSkills);
		}
		SerializeUtils.WriteShort(stream, (short)_skeletonSkill.Count);
		foreach (FightSkillInfo i__skeletonSkill in _skeletonSkill) {
			SerializeUtils.WriteBean(stream, i__skeletonSkill);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		// Reads the 26 ints in exactly the order Serialize wrote them; the first skill count is
		// reached only after all of them.
		_characterId = SerializeUtils.ReadInt(stream);
		_stage = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		_soulPressStage = SerializeUtils.ReadInt(stream);
		_skeletonStage = SerializeUtils.ReadInt(stream);
		_hp = SerializeUtils.ReadInt(stream);
		_maxHp = SerializeUtils.ReadInt(stream);
		_staticHp = SerializeUtils.ReadInt(stream);
		_maxStaticHp = SerializeUtils.ReadInt(stream);
		_mp = SerializeUtils.ReadInt(stream);
		_sta = SerializeUtils.ReadInt(stream);
		_atk = SerializeUtils.ReadInt(stream);
		_def = SerializeUtils.ReadInt(stream);
		_crit = SerializeUtils.ReadInt(stream);
		_maxTenacity = SerializeUtils.ReadInt(stream);
		_maxFloatingValue = SerializeUtils.ReadInt(stream);
		_mpRecoverSpeed = SerializeUtils.ReadInt(stream);
		_mpHurtRecover = SerializeUtils.ReadInt(stream);
		_mpHitRecover = SerializeUtils.ReadInt(stream);
		_mpCostRatio = SerializeUtils.ReadInt(stream);
		_spRecoverSpeedPct = SerializeUtils.ReadInt(stream);
		_spRecoverInterval = SerializeUtils.ReadInt(stream);
		_spDashCostPct = SerializeUtils.ReadInt(stream);
		_spDefenceCostPct = SerializeUtils.ReadInt(stream);
		_spCostRatio = SerializeUtils.ReadInt(stream);
		_restrainInjuredRatio = SerializeUtils.ReadInt(stream);
		// Lists are filled by appending to the ones already held, so this method is meant for a
		// new instance whose four lists are still empty.
		int _activeSkills_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _activeSkills_length; i++) {
			_activeSkills.Add(SerializeUtils.ReadBean<SkillInfo>(stream));
		}
		// Each count is read immediately before its beans. A bean that reads more or less than it
		// wrote shifts every list after it.
		int _passiveSkills_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _passiveSkills_length; i++) {
			_passiveSkills.Add(SerializeUtils.ReadBean<FightSkillInfo>(stream));
		}
		int _resonanceSkills_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _resonanceSkills_length; i++) {
			_resonanceSkills.Add(SerializeUtils.ReadBean<FightSkillInfo>(stream));
		}
		int _skeletonSkill_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _skeletonSkill_length; i++) {
			_skeletonSkill.Add(SerializeUtils.ReadBean<FightSkillInfo>(stream));
		}
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int Stage {
		get { return _stage; }
		set { _stage = value; }
	}

	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}

	public int SoulPressStage {
		get { return _soulPressStage; }
		set { _soulPressStage = value; }
	}

	public int SkeletonStage {
		get { return _skeletonStage; }
		set { _skeletonStage = value; }
	}

	public int Hp {
		get { return _hp; }
		set { _hp = value; }
	}

	public int MaxHp {
		get { return _maxHp; }
		set { _maxHp = value; }
	}

	public int StaticHp {
		get { return _staticHp; }
		set { _staticHp = value; }
	}

	public int MaxStaticHp {
		get { return _maxStaticHp; }
		set { _maxStaticHp = value; }
	}

	public int Mp {
		get { return _mp; }
		set { _mp = value; }
	}

	public int Sta {
		get { return _sta; }
		set { _sta = value; }
	}

	public int Atk {
		get { return _atk; }
		set { _atk = value; }
	}

	public int Def {
		get { return _def; }
		set { _def = value; }
	}

	public int Crit {
		get { return _crit; }
		set { _crit = value; }
	}

	public int MaxTenacity {
		get { return _maxTenacity; }
		set { _maxTenacity = value; }
	}

	public int MaxFloatingValue {
		get { return _maxFloatingValue; }
		set { _maxFloatingValue = value; }
	}

	public int MpRecoverSpeed {
		get { return _mpRecoverSpeed; }
		set { _mpRecoverSpeed = value; }
	}

	public int MpHurtRecover {
		get { return _mpHurtRecover; }
		set { _mpHurtRecover = value; }
	}

	public int MpHitRecover {
		get { return _mpHitRecover; }
		set { _mpHitRecover = value; }
	}

	public int MpCostRatio {
		get { return _mpCostRatio; }
		set { _mpCostRatio = value; }
	}

	public int SpRecoverSpeedPct {
		get { return _spRecoverSpeedPct; }
		set { _spRecoverSpeedPct = value; }
	}

	public int SpRecoverInterval {
		get { return _spRecoverInterval; }
		set { _spRecoverInterval = value; }
	}

	public int SpDashCostPct {
		get { return _spDashCostPct; }
		set { _spDashCostPct = value; }
	}

	public int SpDefenceCostPct {
		get { return _spDefenceCostPct; }
		set { _spDefenceCostPct = value; }
	}

	public int SpCostRatio {
		get { return _spCostRatio; }
		set { _spCostRatio = value; }
	}

	public int RestrainInjuredRatio {
		get { return _restrainInjuredRatio; }
		set { _restrainInjuredRatio = value; }
	}

	/// <summary>
	/// Returns the live list; edits made through it change what Serialize writes next.
	/// </summary>
	public List<SkillInfo> GetActiveSkills() {
		return _activeSkills;
	}
	/// <summary>
	/// Stores the given reference without copying. A null list would make Serialize fail on Count.
	/// </summary>
	public void SetActiveSkills(List<SkillInfo> activeSkills) {
		_activeSkills = activeSkills;
	}

	public List<FightSkillInfo> GetPassiveSkills() {
		return _passiveSkills;
	}
	/// <summary>
	/// Same reference semantics as the active skills setter: the list is not copied and must not be
	/// null.
	/// </summary>
	public void SetPassiveSkills(List<FightSkillInfo> passiveSkills) {
		_passiveSkills = passiveSkills;
	}

	public List<FightSkillInfo> GetResonanceSkills() {
		return _resonanceSkills;
	}
	public void SetResonanceSkills(List<FightSkillInfo> resonanceSkills) {
		_resonanceSkills = resonanceSkills;
	}

	public List<FightSkillInfo> GetSkeletonSkill() {
		return _skeletonSkill;
	}
	public void SetSkeletonSkill(List<FightSkillInfo> skeletonSkill) {
		_skeletonSkill = skeletonSkill;
	}
}
