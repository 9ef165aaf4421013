/*
 * Holds a hot spring timed buff as a type int, a BuffInfo bean and a time-left int, serialized in
 * that order.
 */
using System.IO;

/// <summary> 温泉的限时buff：温泉类型(BuffSystemType)，buff，剩余秒数 </summary>
public class SpringBuffInfo : IMessageSerialize {
	private int _type;
	/// <summary>
	/// Starts as a new BuffInfo, so Buff is non-null before any read. Deserialize then replaces it
	/// with whatever ReadBean returns.
	/// </summary>
	private BuffInfo _buff = new BuffInfo();
	private int _leftTime;
	public SpringBuffInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteBean(stream, _buff);
		SerializeUtils.WriteInt(stream, _leftTime);
	}

	public void Deserialize(System.IO.Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_buff = SerializeUtils.ReadBean<BuffInfo>(stream);
		_leftTime = SerializeUtils.ReadInt(stream);
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public BuffInfo Buff {
		get { return _buff; }
		set { _buff = value; }
	}

	public int LeftTime {
		get { return _leftTime; }
		set { _leftTime = value; }
	}
}
