/*
 * A request with no payload: Serialize writes nothing and Deserialize reads nothing, so GetId
 * alone identifies it.
 */
using System.IO;

public class ReqBuyAdvanceTrialTimesMessage : Message {
	public ReqBuyAdvanceTrialTimesMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 312202;
	}
}
