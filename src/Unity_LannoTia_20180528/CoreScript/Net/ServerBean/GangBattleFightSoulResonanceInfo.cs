/*
 * Holds one soul resonance as an id and a level, two ints with the id first. GangBattleFighterInfo
 * sends a counted list of these after its character list.
 */
using System.IO;

/// <summary> 帮派战魂共鸣 </summary>
public class GangBattleFightSoulResonanceInfo : IMessageSerialize {
	private int _resonanceId;
	private int _resonanceLevel;
	public GangBattleFightSoulResonanceInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _resonanceId);
		SerializeUtils.WriteInt(stream, _resonanceLevel);
	}

	public void Deserialize(System.IO.Stream stream) {
		_resonanceId = SerializeUtils.ReadInt(stream);
		_resonanceLevel = SerializeUtils.ReadInt(stream);
	}

	public int ResonanceId {
		get { return _resonanceId; }
		set { _resonanceId = value; }
	}

	public int ResonanceLevel {
		get { return _resonanceLevel; }
		set { _resonanceLevel = value; }
	}
}
