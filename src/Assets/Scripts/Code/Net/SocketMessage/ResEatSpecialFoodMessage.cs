/*
 * Carries a result int and then a special-food id int, laid out the same way by both Serialize and
 * Deserialize.
 */
using System.IO;

public class ResEatSpecialFoodMessage : Message {
	private int _result;
	private int _eatMaxSpecidFoodId;
	public ResEatSpecialFoodMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteInt(stream, _eatMaxSpecidFoodId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
		_eatMaxSpecidFoodId = SerializeUtils.ReadInt(stream);
	}

	/// <summary>
	/// The result is passed through as received and no values are interpreted here.
	/// </summary>
	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public int EatMaxSpecidFoodId {
		get { return _eatMaxSpecidFoodId; }
		set { _eatMaxSpecidFoodId = value; }
	}

	public override int GetId() {
		return 106104;
	}
}
