/*
 * Sends a short-counted list of PlayerLevelRankBean entries and then an int rank; Deserialize
 * mirrors that order.
 */
using System.Collections.Generic;
using System.IO;

public class ResPlayerLevelRankDataMessage : Message {
	private List<PlayerLevelRankBean> _playerLevelRankBean = new List<PlayerLevelRankBean>();
	private int _rank;
	public ResPlayerLevelRankDataMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// The count is cast to short, so the list must hold at most 32767 beans to read back
		// intact.
		SerializeUtils.WriteShort(stream, (short)_playerLevelRankBean.Count);
		foreach (PlayerLevelRankBean i__playerLevelRankBean in _playerLevelRankBean) {
			SerializeUtils.WriteBean(stream, i__playerLevelRankBean);
		}
		SerializeUtils.WriteInt(stream, _rank);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Appends to the existing list, so use a fresh message for each read.
		int _playerLevelRankBean_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _playerLevelRankBean_length; i++) {
			_playerLevelRankBean.Add(SerializeUtils.ReadBean<PlayerLevelRankBean>(stream));
		}
		_rank = SerializeUtils.ReadInt(stream);
	}

	/// <summary>
	/// Returns the live list, not a copy, so changes show up in later Serialize calls.
	/// </summary>
	public List<PlayerLevelRankBean> GetPlayerLevelRankBean() {
		return _playerLevelRankBean;
	}
	public void SetPlayerLevelRankBean(List<PlayerLevelRankBean> playerLevelRankBean) {
		_playerLevelRankBean = playerLevelRankBean;
	}

	public int Rank {
		get { return _rank; }
		set { _rank = value; }
	}

	public override int GetId() {
		return 111104;
	}
}
