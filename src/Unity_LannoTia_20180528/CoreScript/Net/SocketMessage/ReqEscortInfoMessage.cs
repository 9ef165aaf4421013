/*
 * No payload: Serialize and Deserialize are empty, so the request consists of its id alone.
 */
using System.IO;

/// <summary> 请求护送信息(自己的护送、路上的镖车) </summary>
public class ReqEscortInfoMessage : Message {
	public ReqEscortInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 259104;
	}
}
