/*
 * Reports health and gold exchange counts, each paired with a total, as four ints in the order
 * health times, health total, gold times, gold total. Serialize and Deserialize share that order.
 * Nothing here checks that a count stays within its total; the values are copied exactly as
 * received.
 */
using System.IO;

/// <summary> 兑换次数 </summary>
public class ExchangeInfo : IMessageSerialize {
	private int _healthTimes;
	private int _healthTotalTimes;
	private int _goldTimes;
	private int _goldTotalTimes;
	public ExchangeInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _healthTimes);
		SerializeUtils.WriteInt(stream, _healthTotalTimes);
		SerializeUtils.WriteInt(stream, _goldTimes);
		SerializeUtils.WriteInt(stream, _goldTotalTimes);
	}

	public void Deserialize(System.IO.Stream stream) {
		_healthTimes = SerializeUtils.ReadInt(stream);
		_healthTotalTimes = SerializeUtils.ReadInt(stream);
		_goldTimes = SerializeUtils.ReadInt(stream);
		_goldTotalTimes = SerializeUtils.ReadInt(stream);
	}

	public int HealthTimes {
		get { return _healthTimes; }
		set { _healthTimes = value; }
	}

	public int HealthTotalTimes {
		get { return _healthTotalTimes; }
		set { _healthTotalTimes = value; }
	}

	public int GoldTimes {
		get { return _goldTimes; }
		set { _goldTimes = value; }
	}

	public int GoldTotalTimes {
		get { return _goldTotalTimes; }
		set { _goldTotalTimes = value; }
	}
}
