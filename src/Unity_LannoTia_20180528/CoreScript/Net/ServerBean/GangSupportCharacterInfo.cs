/*
 * Pairs a player id with one nested character snapshot. Serialize writes the id and then the bean.
 * Deserialize replaces _baseInfo with a newly read CharacterSyncInfo rather than filling the old
 * one.
 */
using System.IO;

/// <summary> 帮派助战角色 </summary>
public class GangSupportCharacterInfo : IMessageSerialize {
	private long _playerId;
	private CharacterSyncInfo _baseInfo;
	public GangSupportCharacterInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteBean(stream, _baseInfo);
	}

	public void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_baseInfo = SerializeUtils.ReadBean<CharacterSyncInfo>(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public CharacterSyncInfo BaseInfo {
		get { return _baseInfo; }
		set { _baseInfo = value; }
	}
}
