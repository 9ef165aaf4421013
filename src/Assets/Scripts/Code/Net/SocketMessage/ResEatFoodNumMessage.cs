/*
 * Carries two ints, the day's food-use count and then the next refresh time, read back in the
 * order they are written.
 */
using System.IO;

public class ResEatFoodNumMessage : Message {
	private int _eatFoodNum; // 今日已使用食物次数
	private int _nextAddEatFoodTime; // 下次刷新食物时间
	public ResEatFoodNumMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _eatFoodNum);
		SerializeUtils.WriteInt(stream, _nextAddEatFoodTime);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// The read order mirrors Serialize, with the count first and then the time.
		_eatFoodNum = SerializeUtils.ReadInt(stream);
		_nextAddEatFoodTime = SerializeUtils.ReadInt(stream);
	}

	public int EatFoodNum {
		get { return _eatFoodNum; }
		set { _eatFoodNum = value; }
	}

	public int NextAddEatFoodTime {
		get { return _nextAddEatFoodTime; }
		set { _nextAddEatFoodTime = value; }
	}

	public override int GetId() {
		return 106105;
	}
}
