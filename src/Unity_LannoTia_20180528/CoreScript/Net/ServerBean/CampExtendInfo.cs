/*
 * Wraps a nested CampInfo bean together with a remaining-time int and four free-form strings.
 * Serialize writes the nested bean first, so the whole CampInfo layout, including its two lists,
 * comes before the other fields on the wire. Deserialize reads the bean back the same way before
 * the int and the four strings.
 */
using System.IO;

/// <summary> 特殊活动(充值类): 活动本身、剩余秒数与扩展参数 </summary>
public class CampExtendInfo : IMessageSerialize {
	private CampInfo _campInfo;
	/// <summary>
	/// Nothing in this class counts it down; it keeps the value last read or set.
	/// </summary>
	private int _leftTime;
	private string _ext1;
	private string _ext2;
	private string _ext3;
	private string _ext4;
	public CampExtendInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _campInfo);
		SerializeUtils.WriteInt(stream, _leftTime);
		SerializeUtils.WriteString(stream, _ext1);
		SerializeUtils.WriteString(stream, _ext2);
		SerializeUtils.WriteString(stream, _ext3);
		SerializeUtils.WriteString(stream, _ext4);
	}

	public void Deserialize(System.IO.Stream stream) {
		_campInfo = SerializeUtils.ReadBean<CampInfo>(stream);
		_leftTime = SerializeUtils.ReadInt(stream);
		_ext1 = SerializeUtils.ReadString(stream);
		_ext2 = SerializeUtils.ReadString(stream);
		_ext3 = SerializeUtils.ReadString(stream);
		_ext4 = SerializeUtils.ReadString(stream);
	}

	public CampInfo CampInfo {
		get { return _campInfo; }
		set { _campInfo = value; }
	}

	public int LeftTime {
		get { return _leftTime; }
		set { _leftTime = value; }
	}

	public string Ext1 {
		get { return _ext1; }
		set { _ext1 = value; }
	}

	public string Ext2 {
		get { return _ext2; }
		set { _ext2 = value; }
	}

	public string Ext3 {
		get { return _ext3; }
		set { _ext3 = value; }
	}

	public string Ext4 {
		get { return _ext4; }
		set { _ext4 = value; }
	}
}
