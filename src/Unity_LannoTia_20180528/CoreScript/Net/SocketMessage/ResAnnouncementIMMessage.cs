/*
 * Carries an announcement id plus a list of string parameters under id 104106. The int is written
 * first, then a short count and each string, and Deserialize reads them back in the same order.
 */
using System.Collections.Generic;
using System.IO;

public class ResAnnouncementIMMessage : Message {
	private int _announcementId;
	private List<string> _parameters = new List<string>();
	public ResAnnouncementIMMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _announcementId);
		SerializeUtils.WriteShort(stream, (short)_parameters.Count);
		// Every parameter goes through WriteString in list order. A receiver that fills
		// placeholders by position depends on that order staying the same.
		foreach (string i__parameters in _parameters) {
			SerializeUtils.WriteString(stream, i__parameters);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_announcementId = SerializeUtils.ReadInt(stream);
		int _parameters_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _parameters_length; i++) {
			_parameters.Add(SerializeUtils.ReadString(stream));
		}
	}

	public int AnnouncementId {
		get { return _announcementId; }
		set { _announcementId = value; }
	}

	public List<string> GetParameters() {
		return _parameters;
	}
	/// <summary>
	/// Replaces the list reference outright. The caller's list becomes the one that later Serialize
	/// calls read.
	/// </summary>
	public void SetParameters(List<string> parameters) {
		_parameters = parameters;
	}

	public override int GetId() {
		return 104106;
	}
}
