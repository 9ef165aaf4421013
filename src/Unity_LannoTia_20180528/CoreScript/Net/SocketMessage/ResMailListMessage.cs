/*
 * Sends the whole mailbox as one short-counted list of MailInfo beans and nothing else.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 邮箱里的全部邮件(开始游戏时和邮箱变化时) </summary>
public class ResMailListMessage : Message {
	private List<MailInfo> _mailInfo = new List<MailInfo>();
	public ResMailListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_mailInfo.Count);
		foreach (MailInfo i__mailInfo in _mailInfo) {
			SerializeUtils.WriteBean(stream, i__mailInfo);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Deserialize appends, so a reused instance would end up holding the previous mails too. A
		// count of zero or less gives an empty list.
		int _mailInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _mailInfo_length; i++) {
			_mailInfo.Add(SerializeUtils.ReadBean<MailInfo>(stream));
		}
	}

	public List<MailInfo> GetMailInfo() {
		return _mailInfo;
	}
	public void SetMailInfo(List<MailInfo> mailInfo) {
		_mailInfo = mailInfo;
	}

	public override int GetId() {
		return 226101;
	}
}
