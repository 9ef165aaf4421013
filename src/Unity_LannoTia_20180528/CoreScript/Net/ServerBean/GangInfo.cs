/*
 * Summarizes a gang, both on its own and embedded in GangDetailInfo: ids, name, flag, level,
 * captain name, member count, notice, two apply fields and activity. Serialize writes eleven
 * values (a long, an int, a string, two ints, a string, an int, a string and three ints), and
 * Deserialize reads them back in the same order. Because three strings are interleaved with
 * numbers, any change to one position must be made on both sides, or every later field is misread.
 */
using System.IO;

/// <summary> 帮派 </summary>
public class GangInfo : IMessageSerialize {
	private long _gangId;
	/// <summary>
	/// The gang is identified twice, by the long gang id and by this separate int query id, and
	/// both travel in every message.
	/// </summary>
	private int _queryId;
	private string _name;
	private int _flag;
	private int _gangLevel;
	private string _captainName;
	private int _num; // 成员数
	private string _notice;
	private int _applyFlag;
	private int _applyed;
	private int _active; // 帮派活跃度
	public GangInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _gangId);
		SerializeUtils.WriteInt(stream, _queryId);
		SerializeUtils.WriteString(stream, _name);
		SerializeUtils.WriteInt(stream, _flag);
		SerializeUtils.WriteInt(stream, _gangLevel);
		SerializeUtils.WriteString(stream, _captainName);
		SerializeUtils.WriteInt(stream, _num);
		SerializeUtils.WriteString(stream, _notice);
		SerializeUtils.WriteInt(stream, _applyFlag);
		SerializeUtils.WriteInt(stream, _applyed);
		SerializeUtils.WriteInt(stream, _active);
	}

	public void Deserialize(System.IO.Stream stream) {
		_gangId = SerializeUtils.ReadLong(stream);
		_queryId = SerializeUtils.ReadInt(stream);
		_name = SerializeUtils.ReadString(stream);
		_flag = SerializeUtils.ReadInt(stream);
		_gangLevel = SerializeUtils.ReadInt(stream);
		_captainName = SerializeUtils.ReadString(stream);
		_num = SerializeUtils.ReadInt(stream);
		_notice = SerializeUtils.ReadString(stream);
		_applyFlag = SerializeUtils.ReadInt(stream);
		_applyed = SerializeUtils.ReadInt(stream);
		_active = SerializeUtils.ReadInt(stream);
	}

	public long GangId {
		get { return _gangId; }
		set { _gangId = value; }
	}

	public int QueryId {
		get { return _queryId; }
		set { _queryId = value; }
	}

	public string Name {
		get { return _name; }
		set { _name = value; }
	}

	public int Flag {
		get { return _flag; }
		set { _flag = value; }
	}

	public int GangLevel {
		get { return _gangLevel; }
		set { _gangLevel = value; }
	}

	public string CaptainName {
		get { return _captainName; }
		set { _captainName = value; }
	}

	public int Num {
		get { return _num; }
		set { _num = value; }
	}

	public string Notice {
		get { return _notice; }
		set { _notice = value; }
	}

	public int ApplyFlag {
		get { return _applyFlag; }
		set { _applyFlag = value; }
	}

	public int Applyed {
		get { return _applyed; }
		set { _applyed = value; }
	}

	public int Active {
		get { return _active; }
		set { _active = value; }
	}
}
