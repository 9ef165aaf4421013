/*
 * Empty request. Serialize and Deserialize write and read nothing, so the whole message is its
 * fixed GetId value.
 */
using System.IO;

/// <summary> 请求一键升级全部魂能(特权卡)：各角色武器等级允许的魂能各升一级，技能点不够时用魂钻补足 </summary>
public class ReqUpAllSoulAbilityMessage : Message {
	public ReqUpAllSoulAbilityMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
	}

	public override void Deserialize(System.IO.Stream stream) {
	}

	public override int GetId() {
		return 172104;
	}
}
