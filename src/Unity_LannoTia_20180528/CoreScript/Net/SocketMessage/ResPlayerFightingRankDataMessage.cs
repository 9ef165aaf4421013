/*
 * Sends a short-counted list of PlayerFightingRankBean entries followed by an int rank, and reads
 * them back in that order.
 */
using System.Collections.Generic;
using System.IO;

public class ResPlayerFightingRankDataMessage : Message {
	private List<PlayerFightingRankBean> _playerFightingRankBean = new List<PlayerFightingRankBean>();
	/// <summary>
	/// Written after the list, so it can be read only once every rank bean has been consumed.
	/// </summary>
	private int _rank;
	public ResPlayerFightingRankDataMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_playerFightingRankBean.Count);
		foreach (PlayerFightingRankBean i__playerFightingRankBean in _playerFightingRankBean) {
			SerializeUtils.WriteBean(stream, i__playerFightingRankBean);
		}
		SerializeUtils.WriteInt(stream, _rank);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Beans append to the current list. A negative count reads none and goes straight to the
		// rank.
		int _playerFightingRankBean_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _playerFightingRankBean_length; i++) {
			_playerFightingRankBean.Add(SerializeUtils.ReadBean<PlayerFightingRankBean>(stream));
		}
		_rank = SerializeUtils.ReadInt(stream);
	}

	public List<PlayerFightingRankBean> GetPlayerFightingRankBean() {
		return _playerFightingRankBean;
	}
	/// <summary>
	/// Takes the caller's list by reference, and null would make Serialize fail on Count.
	/// </summary>
	public void SetPlayerFightingRankBean(List<PlayerFightingRankBean> playerFightingRankBean) {
		_playerFightingRankBean = playerFightingRankBean;
	}

	public int Rank {
		get { return _rank; }
		set { _rank = value; }
	}

	public override int GetId() {
		return 111103;
	}
}
