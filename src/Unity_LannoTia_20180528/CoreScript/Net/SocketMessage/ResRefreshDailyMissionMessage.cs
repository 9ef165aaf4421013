/*
 * Defines the daily mission refresh message with an empty body; nothing is written or read, and it
 * carries nothing beyond its constant id.
 */
using System.IO;

public class ResRefreshDailyMissionMessage : Message {
	public ResRefreshDailyMissionMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 109105;
	}
}
