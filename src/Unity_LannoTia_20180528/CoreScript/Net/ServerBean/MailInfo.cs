/*
 * Represents one mail: id, subject, sender, body, a list of string parameters, send time, status
 * and attached items. Serialize writes these in that order, with each list as a short count
 * followed by its entries. Deserialize mirrors it, reading the parameter list before the send time
 * and the attachments last.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 邮件 </summary>
public class MailInfo : IMessageSerialize {
	private long _mailId;
	private string _subject;
	private string _senderName;
	private string _content;
	/// <summary>
	/// Both lists start empty and Deserialize appends to them, so decode into a new MailInfo. The
	/// getters return these live lists. Keep any list passed to a setter non-null, because
	/// Serialize reads its Count.
	/// </summary>
	private List<string> _mailParams = new List<string>();
	private long _sendTime;
	/// <summary>
	/// The note names only 0, so code checking for unclaimed attachments should compare with 0
	/// rather than with a particular nonzero value.
	/// </summary>
	private int _status; // 0未领取附件
	private List<ItemInfo> _attachInfo = new List<ItemInfo>();
	public MailInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _mailId);
		SerializeUtils.WriteString(stream, _subject);
		SerializeUtils.WriteString(stream, _senderName);
		SerializeUtils.WriteString(stream, _content);
		// Each count is cast to short, so each list must hold at most 32767 entries to read back
		// correctly.
		SerializeUtils.WriteShort(stream, (short)_mailParams.Count);
		foreach (string i__mailParams in _mailParams) {
			SerializeUtils.WriteString(stream, i__mailParams);
		}
		SerializeUtils.WriteLong(stream, _sendTime);
		SerializeUtils.WriteInt(stream, _status);
		SerializeUtils.WriteShort(stream, (short)_attachInfo.Count);
		foreach (ItemInfo i__attachInfo in _attachInfo) {
			SerializeUtils.WriteBean(stream, i__attachInfo);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_mailId = SerializeUtils.ReadLong(stream);
		_subject = SerializeUtils.ReadString(stream);
		_senderName = SerializeUtils.ReadString(stream);
		_content = SerializeUtils.ReadString(stream);
		int _mailParams_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _mailParams_length; i++) {
			_mailParams.Add(SerializeUtils.ReadString(stream));
		}
		_sendTime = SerializeUtils.ReadLong(stream);
		_status = SerializeUtils.ReadInt(stream);
		int _attachInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _attachInfo_length; i++) {
			_attachInfo.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public long MailId {
		get { return _mailId; }
		set { _mailId = value; }
	}

	public string Subject {
		get { return _subject; }
		set { _subject = value; }
	}

	public string SenderName {
		get { return _senderName; }
		set { _senderName = value; }
	}

	public string Content {
		get { return _content; }
		set { _content = value; }
	}

	public List<string> GetMailParams() {
		return _mailParams;
	}
	public void SetMailParams(List<string> mailParams) {
		_mailParams = mailParams;
	}

	public long SendTime {
		get { return _sendTime; }
		set { _sendTime = value; }
	}

	public int Status {
		get { return _status; }
		set { _status = value; }
	}

	public List<ItemInfo> GetAttachInfo() {
		return _attachInfo;
	}
	public void SetAttachInfo(List<ItemInfo> attachInfo) {
		_attachInfo = attachInfo;
	}
}
