/*
 * Carries four ints, two volumes and then two more settings, written and read in the same fixed
 * order.
 */
using System.IO;

public class ResPlayerSettingMessage : Message {
	/// <summary>
	/// For example, a value of 7500 means 75 percent of full, and 10000 means full.
	/// </summary>
	private int _backgroundVolume; // 万分比
	private int _effectVolume; // 万分比
	private int _sowNotification;
	private int _controllMode;
	public ResPlayerSettingMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _backgroundVolume);
		SerializeUtils.WriteInt(stream, _effectVolume);
		SerializeUtils.WriteInt(stream, _sowNotification);
		SerializeUtils.WriteInt(stream, _controllMode);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Fields are read in declaration order, so a new setting must be added at the same place
		// in both methods.
		_backgroundVolume = SerializeUtils.ReadInt(stream);
		_effectVolume = SerializeUtils.ReadInt(stream);
		_sowNotification = SerializeUtils.ReadInt(stream);
		_controllMode = SerializeUtils.ReadInt(stream);
	}

	public int BackgroundVolume {
		get { return _backgroundVolume; }
		set { _backgroundVolume = value; }
	}

	public int EffectVolume {
		get { return _effectVolume; }
		set { _effectVolume = value; }
	}

	public int SowNotification {
		get { return _sowNotification; }
		set { _sowNotification = value; }
	}

	public int ControllMode {
		get { return _controllMode; }
		set { _controllMode = value; }
	}

	public override int GetId() {
		return 101102;
	}
}
