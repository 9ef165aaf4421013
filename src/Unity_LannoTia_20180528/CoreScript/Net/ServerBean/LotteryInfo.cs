/*
 * Carries the player's draw status: two running totals, free-draw counters and timers, three
 * one-byte flags and two ten-draw discounts. Serialize writes five ints, then the three bytes,
 * then the two discount ints, and Deserialize reads the same sequence. Moving a flag among the
 * ints would throw off every field after it.
 */
using System.IO;

/// <summary> 祈愿信息 </summary>
public class LotteryInfo : IMessageSerialize {
	private int _aLotteryCount; // 铜钱祈愿总次数
	private int _bLotteryCount; // 灵魂祈愿总次数
	private int _goldFreeCount; // 今天剩余的免费铜钱祈愿次数
	/// <summary>
	/// Both timers count down in seconds as plain ints, so 90 means the next free draw opens in a
	/// minute and a half.
	/// </summary>
	private int _goldFreeTime; // 距下次免费铜钱祈愿的秒数
	private int _soulFreeTime; // 距下次免费灵魂祈愿的秒数
	/// <summary>
	/// Each flag is a byte read with ReadByte. The notes give meaning only to 1, and the class does
	/// not check for other values.
	/// </summary>
	private byte _bFirstTime; // 1:还没有灵魂单抽过
	private byte _silverTenFirst; // 1:还没有灵魂十连抽过
	private byte _goldSpecialReward; // 1:下一次宝箱祈愿必得指定武将
	/// <summary>
	/// On the ten-thousand scale, 8000 stands for 80%. This class only stores the number and does
	/// not apply it to a price.
	/// </summary>
	private int _goldTenDiscount; // 铜钱十连抽折扣(万分比)
	private int _soulTenDiscount; // 灵魂十连抽折扣(万分比)
	public LotteryInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _aLotteryCount);
		SerializeUtils.WriteInt(stream, _bLotteryCount);
		SerializeUtils.WriteInt(stream, _goldFreeCount);
		SerializeUtils.WriteInt(stream, _goldFreeTime);
		SerializeUtils.WriteInt(stream, _soulFreeTime);
		SerializeUtils.WriteByte(stream, _bFirstTime);
		SerializeUtils.WriteByte(stream, _silverTenFirst);
		SerializeUtils.WriteByte(stream, _goldSpecialReward);
		SerializeUtils.WriteInt(stream, _goldTenDiscount);
		SerializeUtils.WriteInt(stream, _soulTenDiscount);
	}

	public void Deserialize(System.IO.Stream stream) {
		_aLotteryCount = SerializeUtils.ReadInt(stream);
		_bLotteryCount = SerializeUtils.ReadInt(stream);
		_goldFreeCount = SerializeUtils.ReadInt(stream);
		_goldFreeTime = SerializeUtils.ReadInt(stream);
		_soulFreeTime = SerializeUtils.ReadInt(stream);
		_bFirstTime = SerializeUtils.ReadByte(stream);
		_silverTenFirst = SerializeUtils.ReadByte(stream);
		_goldSpecialReward = SerializeUtils.ReadByte(stream);
		_goldTenDiscount = SerializeUtils.ReadInt(stream);
		_soulTenDiscount = SerializeUtils.ReadInt(stream);
	}

	public int ALotteryCount {
		get { return _aLotteryCount; }
		set { _aLotteryCount = value; }
	}

	public int BLotteryCount {
		get { return _bLotteryCount; }
		set { _bLotteryCount = value; }
	}

	public int GoldFreeCount {
		get { return _goldFreeCount; }
		set { _goldFreeCount = value; }
	}

	public int GoldFreeTime {
		get { return _goldFreeTime; }
		set { _goldFreeTime = value; }
	}

	public int SoulFreeTime {
		get { return _soulFreeTime; }
		set { _soulFreeTime = value; }
	}

	public byte BFirstTime {
		get { return _bFirstTime; }
		set { _bFirstTime = value; }
	}

	public byte SilverTenFirst {
		get { return _silverTenFirst; }
		set { _silverTenFirst = value; }
	}

	public byte GoldSpecialReward {
		get { return _goldSpecialReward; }
		set { _goldSpecialReward = value; }
	}

	public int GoldTenDiscount {
		get { return _goldTenDiscount; }
		set { _goldTenDiscount = value; }
	}

	public int SoulTenDiscount {
		get { return _soulTenDiscount; }
		set { _soulTenDiscount = value; }
	}
}
