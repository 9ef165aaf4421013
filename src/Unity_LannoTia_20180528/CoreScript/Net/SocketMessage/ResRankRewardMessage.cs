/*
 * Defines a message with no body: both serialization methods do nothing, so it carries nothing
 * beyond its constant id.
 */
using System.IO;

public class ResRankRewardMessage : Message {
	public ResRankRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 111109;
	}
}
