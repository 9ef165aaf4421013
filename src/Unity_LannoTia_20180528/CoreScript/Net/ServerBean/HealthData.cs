/*
 * Holds recovery data: a time string followed by three counters, written and read in the same
 * order.
 */
using System.IO;

/// <summary> 找回信息 </summary>
public class HealthData : IMessageSerialize {
	/// <summary>
	/// The time is kept as text, not a number. The class never parses it, so its format is whatever
	/// the peer writes, and it must come before the three integers on the wire.
	/// </summary>
	private string _time;
	private int _healthTimes;
	private int _buyTimes;
	private int _exp;
	public HealthData() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _time);
		SerializeUtils.WriteInt(stream, _healthTimes);
		SerializeUtils.WriteInt(stream, _buyTimes);
		SerializeUtils.WriteInt(stream, _exp);
	}

	public void Deserialize(System.IO.Stream stream) {
		_time = SerializeUtils.ReadString(stream);
		_healthTimes = SerializeUtils.ReadInt(stream);
		_buyTimes = SerializeUtils.ReadInt(stream);
		_exp = SerializeUtils.ReadInt(stream);
	}

	public string Time {
		get { return _time; }
		set { _time = value; }
	}

	public int HealthTimes {
		get { return _healthTimes; }
		set { _healthTimes = value; }
	}

	public int BuyTimes {
		get { return _buyTimes; }
		set { _buyTimes = value; }
	}

	public int Exp {
		get { return _exp; }
		set { _exp = value; }
	}
}
