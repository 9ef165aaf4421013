/// <summary>
/// This request has no body: Serialize and Deserialize write and read nothing, so GetId is its only
/// content.
/// </summary>
public class ReqEatSpecialFoodMessage : Message {

	public ReqEatSpecialFoodMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 106204;
	}
}
