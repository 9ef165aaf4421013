/*
 * Carries one PlayerBaseInfo bean followed by an int countdown, with the bean first on the stream.
 */
using System.IO;

/// <summary> 玩家自己的基础信息: 登录后、开始游戏前发送 </summary>
public class ResPlayerBaseInfoMessage : Message {
	/// <summary>
	/// Starts as a new bean so Serialize has something to write. Deserialize replaces it with the
	/// bean it reads rather than filling this one.
	/// </summary>
	private PlayerBaseInfo _playerBaseInfo = new PlayerBaseInfo();
	private int _recoverHealthLeftTime; // 距下次恢复体力的秒数, 体力满时为 0
	public ResPlayerBaseInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _playerBaseInfo);
		SerializeUtils.WriteInt(stream, _recoverHealthLeftTime);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_playerBaseInfo = SerializeUtils.ReadBean<PlayerBaseInfo>(stream);
		_recoverHealthLeftTime = SerializeUtils.ReadInt(stream);
	}

	public PlayerBaseInfo PlayerBaseInfo {
		get { return _playerBaseInfo; }
		set { _playerBaseInfo = value; }
	}

	public int RecoverHealthLeftTime {
		get { return _recoverHealthLeftTime; }
		set { _recoverHealthLeftTime = value; }
	}

	public override int GetId() {
		return 100107;
	}
}
