/*
 * Carries another player's public snapshot: id, name, level, VIP, fighting value, online marker,
 * two ids and a list of character snapshots. Serialize writes the scalar fields first, then the
 * list as a short count followed by each CharacterSyncInfo bean, and Deserialize reads in that
 * exact order. Its layout resembles GangMemberInfo's but differs, so neither bean can read the
 * other's bytes.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 其他玩家信息 </summary>
public class PlayerSyncInfo : IMessageSerialize {
	private long _playerId;
	private string _playerName;
	private int _playerLevel;
	private int _vipLevel;
	private int _fighting;
	/// <summary>
	/// Like the player id, this is written with WriteLong. Compare it with -1 to detect an online
	/// player, since that is the only value the note defines.
	/// </summary>
	private long _offlineTime; // -1在线
	private int _soulPressStage;
	private int _knifeId;
	/// <summary>
	/// Deserialize appends to this list, and GetCharacterSyncInfo returns it directly, so changes
	/// made by callers are serialized as they are. A count above 32767 cannot survive the short
	/// cast.
	/// </summary>
	private List<CharacterSyncInfo> _characterSyncInfo = new List<CharacterSyncInfo>();
	public PlayerSyncInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteInt(stream, _vipLevel);
		SerializeUtils.WriteInt(stream, _fighting);
		SerializeUtils.WriteLong(stream, _offlineTime);
		SerializeUtils.WriteInt(stream, _soulPressStage);
		SerializeUtils.WriteInt(stream, _knifeId);
		SerializeUtils.WriteShort(stream, (short)_characterSyncInfo.Count);
		foreach (CharacterSyncInfo i__characterSyncInfo in _characterSyncInfo) {
			SerializeUtils.WriteBean(stream, i__characterSyncInfo);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_vipLevel = SerializeUtils.ReadInt(stream);
		_fighting = SerializeUtils.ReadInt(stream);
		_offlineTime = SerializeUtils.ReadLong(stream);
		_soulPressStage = SerializeUtils.ReadInt(stream);
		_knifeId = SerializeUtils.ReadInt(stream);
		int _characterSyncInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _characterSyncInfo_length; i++) {
			_characterSyncInfo.Add(SerializeUtils.ReadBean<CharacterSyncInfo>(stream));
		}
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public int PlayerLevel {
		get { return _playerLevel; }
		set { _playerLevel = value; }
	}

	public int VipLevel {
		get { return _vipLevel; }
		set { _vipLevel = value; }
	}

	public int Fighting {
		get { return _fighting; }
		set { _fighting = value; }
	}

	public long OfflineTime {
		get { return _offlineTime; }
		set { _offlineTime = value; }
	}

	public int SoulPressStage {
		get { return _soulPressStage; }
		set { _soulPressStage = value; }
	}

	public int KnifeId {
		get { return _knifeId; }
		set { _knifeId = value; }
	}

	public List<CharacterSyncInfo> GetCharacterSyncInfo() {
		return _characterSyncInfo;
	}
	public void SetCharacterSyncInfo(List<CharacterSyncInfo> characterSyncInfo) {
		_characterSyncInfo = characterSyncInfo;
	}
}
