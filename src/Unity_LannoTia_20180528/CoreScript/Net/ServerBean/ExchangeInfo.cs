using System.IO;

/// <summary> 兑换次数 </summary>
public class ExchangeInfo : IMessageSerialize {
	private int _healthTimes;
	private int _healthTotalTimes;
	public ExchangeInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _healthTimes);
		SerializeUtils.WriteInt(stream, _healthTotalTimes);
	}

	public void Deserialize(System.IO.Stream stream) {
		_healthTimes = SerializeUtils.ReadInt(stream);
		_healthTotalTimes = SerializeUtils.ReadInt(stream);
	}

	public int HealthTimes {
		get { return _healthTimes; }
		set { _healthTimes = value; }
	}

	public int HealthTotalTimes {
		get { return _healthTotalTimes; }
		set { _healthTotalTimes = value; }
	}
}
