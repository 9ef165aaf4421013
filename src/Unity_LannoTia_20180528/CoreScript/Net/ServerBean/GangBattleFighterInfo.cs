/*
 * Describes a gang battle entrant: the name as a string, then level, fighting, fight count and win
 * count as ints, followed by two length-prefixed bean lists. Serialize writes the character list
 * before the soul resonance list, each with its own 16-bit count, and Deserialize reads them back
 * in the same order, so the second count is reached only after every character bean has been
 * consumed. Both lists are handed out by reference through their Get methods, so callers that
 * modify them change what the next Serialize sends.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 帮派战报名者 </summary>
public class GangBattleFighterInfo : IMessageSerialize {
	private string _playerName;
	private int _playerLevel;
	private int _fighting;
	private int _fightTimes;
	private int _winTimes;
	private List<GangBattleFightCharacterInfo> _fightCharacterInfos = new List<GangBattleFightCharacterInfo>();
	private List<GangBattleFightSoulResonanceInfo> _soulResonanceInfos = new List<GangBattleFightSoulResonanceInfo>();
	public GangBattleFighterInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteInt(stream, _fighting);
		SerializeUtils.WriteInt(stream, _fightTimes);
		SerializeUtils.WriteInt(stream, _winTimes);
		// A fighter with three characters and one resonance writes the count 3, three character
		// beans, the count 1 and then one resonance bean.
		SerializeUtils.WriteShort(stream, (short)_fightCharacterInfos.Count);
		foreach (GangBattleFightCharacterInfo i__fightCharacterInfos in _fightCharacterInfos) {
			SerializeUtils.WriteBean(stream, i__fightCharacterInfos);
		}
		SerializeUtils.WriteShort(stream, (short)_soulResonanceInfos.Count);
		foreach (GangBattleFightSoulResonanceInfo i__soulResonanceInfos in _soulResonanceInfos) {
			SerializeUtils.WriteBean(stream, i__soulResonanceInfos);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_fighting = SerializeUtils.ReadInt(stream);
		_fightTimes = SerializeUtils.ReadInt(stream);
		_winTimes = SerializeUtils.ReadInt(stream);
		// Entries are appended to the lists created with the instance, so deserializing the same
		// object twice would leave both lists holding two rounds of data.
		int _fightCharacterInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _fightCharacterInfos_length; i++) {
			_fightCharacterInfos.Add(SerializeUtils.ReadBean<GangBattleFightCharacterInfo>(stream));
		}
		int _soulResonanceInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _soulResonanceInfos_length; i++) {
			_soulResonanceInfos.Add(SerializeUtils.ReadBean<GangBattleFightSoulResonanceInfo>(stream));
		}
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public int PlayerLevel {
		get { return _playerLevel; }
		set { _playerLevel = value; }
	}

	public int Fighting {
		get { return _fighting; }
		set { _fighting = value; }
	}

	public int FightTimes {
		get { return _fightTimes; }
		set { _fightTimes = value; }
	}

	public int WinTimes {
		get { return _winTimes; }
		set { _winTimes = value; }
	}

	public List<GangBattleFightCharacterInfo> GetFightCharacterInfos() {
		return _fightCharacterInfos;
	}
	/// <summary>
	/// Setting replaces the list reference rather than copying the items, so later changes to the
	/// passed list stay visible here; passing null makes Serialize fail on Count.
	/// </summary>
	public void SetFightCharacterInfos(List<GangBattleFightCharacterInfo> fightCharacterInfos) {
		_fightCharacterInfos = fightCharacterInfos;
	}

	public List<GangBattleFightSoulResonanceInfo> GetSoulResonanceInfos() {
		return _soulResonanceInfos;
	}
	public void SetSoulResonanceInfos(List<GangBattleFightSoulResonanceInfo> soulResonanceInfos) {
		_soulResonanceInfos = soulResonanceInfos;
	}
}
