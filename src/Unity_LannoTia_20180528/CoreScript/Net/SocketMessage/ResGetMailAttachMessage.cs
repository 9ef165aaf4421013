/*
 * Wraps two independent lists, mail ids and ItemInfo beans. Each is sent as a short count followed
 * by its entries, mail ids first, and Deserialize reads them back in that same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 已领取附件的邮件和领到的附件 </summary>
public class ResGetMailAttachMessage : Message {
	private List<long> _mailId = new List<long>();
	private List<ItemInfo> _attachInfo = new List<ItemInfo>();
	public ResGetMailAttachMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// The count goes out as a 16-bit short, so each list must hold at most 32767 entries to
		// read back the same.
		SerializeUtils.WriteShort(stream, (short)_mailId.Count);
		foreach (long i__mailId in _mailId) {
			SerializeUtils.WriteLong(stream, i__mailId);
		}
		SerializeUtils.WriteShort(stream, (short)_attachInfo.Count);
		foreach (ItemInfo i__attachInfo in _attachInfo) {
			SerializeUtils.WriteBean(stream, i__attachInfo);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Entries are appended to the existing list, so a fresh instance is expected. A negative
		// count reads as empty because the loop never runs.
		int _mailId_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _mailId_length; i++) {
			_mailId.Add(SerializeUtils.ReadLong(stream));
		}
		int _attachInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _attachInfo_length; i++) {
			_attachInfo.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public List<long> GetMailId() {
		return _mailId;
	}
	public void SetMailId(List<long> mailId) {
		_mailId = mailId;
	}

	public List<ItemInfo> GetAttachInfo() {
		return _attachInfo;
	}
	public void SetAttachInfo(List<ItemInfo> attachInfo) {
		_attachInfo = attachInfo;
	}

	public override int GetId() {
		return 226103;
	}
}
