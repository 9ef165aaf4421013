/*
 * Sends one int rarity value as the whole payload. Serialize writes it, Deserialize reads it back,
 * and GetId fixes the type.
 */
using System.IO;

/// <summary> 挑战对手的一支队伍(rarity：CharacterRarity) </summary>
public class ReqTopArenaChallengeMessage : Message {
	private int _rarity;
	public ReqTopArenaChallengeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _rarity);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_rarity = SerializeUtils.ReadInt(stream);
	}

	public int Rarity {
		get { return _rarity; }
		set { _rarity = value; }
	}

	public override int GetId() {
		return 264103;
	}
}
