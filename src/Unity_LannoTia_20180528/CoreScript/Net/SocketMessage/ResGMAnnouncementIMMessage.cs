/*
 * Carries an announcement string followed by three int settings, Prompting, Socroll and Priority,
 * serialized in declaration order.
 */
using System.IO;

public class ResGMAnnouncementIMMessage : Message {
	/// <summary>
	/// Has no default value, so it is null until set or read; what WriteString does with null is
	/// left to SerializeUtils.
	/// </summary>
	private string _content;
	private int _prompting;
	private int _socroll;
	private int _priority;
	public ResGMAnnouncementIMMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _content);
		SerializeUtils.WriteInt(stream, _prompting);
		SerializeUtils.WriteInt(stream, _socroll);
		SerializeUtils.WriteInt(stream, _priority);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_content = SerializeUtils.ReadString(stream);
		_prompting = SerializeUtils.ReadInt(stream);
		_socroll = SerializeUtils.ReadInt(stream);
		_priority = SerializeUtils.ReadInt(stream);
	}

	public string Content {
		get { return _content; }
		set { _content = value; }
	}

	public int Prompting {
		get { return _prompting; }
		set { _prompting = value; }
	}

	public int Socroll {
		get { return _socroll; }
		set { _socroll = value; }
	}

	public int Priority {
		get { return _priority; }
		set { _priority = value; }
	}

	/// <summary>
	/// Returns a constant id, independent of the content being sent.
	/// </summary>
	public override int GetId() {
		return 104107;
	}
}
