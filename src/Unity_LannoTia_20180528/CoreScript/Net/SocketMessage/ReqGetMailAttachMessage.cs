/*
 * Sends mail ids as a short count followed by that many longs; Deserialize appends each id it
 * reads to the existing list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 领取邮件附件 </summary>
public class ReqGetMailAttachMessage : Message {
	private List<long> _mailId = new List<long>();
	public ReqGetMailAttachMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_mailId.Count);
		foreach (long i__mailId in _mailId) {
			SerializeUtils.WriteLong(stream, i__mailId);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _mailId_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _mailId_length; i++) {
			_mailId.Add(SerializeUtils.ReadLong(stream));
		}
	}

	public List<long> GetMailId() {
		return _mailId;
	}
	/// <summary>
	/// Replaces the list reference; passing null makes Serialize throw when it reads Count.
	/// </summary>
	public void SetMailId(List<long> mailId) {
		_mailId = mailId;
	}

	public override int GetId() {
		return 226202;
	}
}
