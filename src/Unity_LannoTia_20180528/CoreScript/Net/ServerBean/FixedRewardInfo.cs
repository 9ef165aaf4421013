/*
 * Carries a fixed reward of experience and money as two ints, experience first, with Serialize and
 * Deserialize keeping that order.
 */
using System.IO;

/// <summary> 固定奖励 </summary>
public class FixedRewardInfo : IMessageSerialize {
	private int _exp;
	private int _money;
	public FixedRewardInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _exp);
		SerializeUtils.WriteInt(stream, _money);
	}

	public void Deserialize(System.IO.Stream stream) {
		_exp = SerializeUtils.ReadInt(stream);
		_money = SerializeUtils.ReadInt(stream);
	}

	public int Exp {
		get { return _exp; }
		set { _exp = value; }
	}

	public int Money {
		get { return _money; }
		set { _money = value; }
	}
}
