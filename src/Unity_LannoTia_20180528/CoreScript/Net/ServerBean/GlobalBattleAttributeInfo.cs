/*
 * Sends two global battle modifiers as plain integers in a fixed order, damage before mitigation.
 */
using System.IO;

/// <summary> 全局战斗属性 </summary>
public class GlobalBattleAttributeInfo : IMessageSerialize {
	/// <summary>
	/// Both fields use the ten-thousand scale noted beside them, so 1500 stands for 15% and 10000
	/// for 100%.
	/// </summary>
	private int _finalDamagePct; // 万分比
	private int _finalMitigationPct; // 万分比
	public GlobalBattleAttributeInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _finalDamagePct);
		SerializeUtils.WriteInt(stream, _finalMitigationPct);
	}

	public void Deserialize(System.IO.Stream stream) {
		_finalDamagePct = SerializeUtils.ReadInt(stream);
		_finalMitigationPct = SerializeUtils.ReadInt(stream);
	}

	public int FinalDamagePct {
		get { return _finalDamagePct; }
		set { _finalDamagePct = value; }
	}

	public int FinalMitigationPct {
		get { return _finalMitigationPct; }
		set { _finalMitigationPct = value; }
	}
}
