/*
 * A request without fields: Serialize and Deserialize are empty, so it consists only of its fixed
 * id.
 */
using System.IO;

public class ReqGetFreePrivilegeCardMessage : Message {
	public ReqGetFreePrivilegeCardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 256201;
	}
}
