/*
 * Sends player settings as five ints in fixed order: an operation code, background volume, effect
 * volume, a notification flag and a control mode. Serialize and Deserialize use the same order.
 */
using System.IO;

public class ReqPlayerSettingMessage : Message {
	private int _operation;
	private int _backgroundVolume; // 万分比
	private int _effectVolume; // 万分比
	private int _showNotification;
	private int _controllMode;
	public ReqPlayerSettingMessage() {
	}

	/// <summary>
	/// All five fields are ints, so the layout has no length markers. Swapping two writes would
	/// silently exchange their values on the reading side, with no error raised.
	/// </summary>
	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _operation);
		SerializeUtils.WriteInt(stream, _backgroundVolume);
		SerializeUtils.WriteInt(stream, _effectVolume);
		SerializeUtils.WriteInt(stream, _showNotification);
		SerializeUtils.WriteInt(stream, _controllMode);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_operation = SerializeUtils.ReadInt(stream);
		_backgroundVolume = SerializeUtils.ReadInt(stream);
		_effectVolume = SerializeUtils.ReadInt(stream);
		_showNotification = SerializeUtils.ReadInt(stream);
		_controllMode = SerializeUtils.ReadInt(stream);
	}

	public int Operation {
		get { return _operation; }
		set { _operation = value; }
	}

	public int BackgroundVolume {
		get { return _backgroundVolume; }
		set { _backgroundVolume = value; }
	}

	public int EffectVolume {
		get { return _effectVolume; }
		set { _effectVolume = value; }
	}

	public int ShowNotification {
		get { return _showNotification; }
		set { _showNotification = value; }
	}

	public int ControllMode {
		get { return _controllMode; }
		set { _controllMode = value; }
	}

	public override int GetId() {
		return 101202;
	}
}
