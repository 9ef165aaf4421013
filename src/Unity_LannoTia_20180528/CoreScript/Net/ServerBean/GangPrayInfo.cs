/*
 * Holds one member's prayer request: who asked, which item, how many have arrived so far and how
 * many were wanted. The four values travel in a fixed order, player id first, which Serialize and
 * Deserialize share.
 */
using System.IO;

/// <summary> 帮派祈愿 </summary>
public class GangPrayInfo : IMessageSerialize {
	private long _playerId;
	private int _itemId; // 祈愿的道具
	/// <summary>
	/// Read this together with _maxItemCount: with 3 received of 10 requested, 7 remain. Nothing in
	/// this class keeps the count below the target.
	/// </summary>
	private int _itemCount; // 已得到的数量
	private int _maxItemCount; // 祈愿的数量
	public GangPrayInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteInt(stream, _itemId);
		SerializeUtils.WriteInt(stream, _itemCount);
		SerializeUtils.WriteInt(stream, _maxItemCount);
	}

	public void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_itemId = SerializeUtils.ReadInt(stream);
		_itemCount = SerializeUtils.ReadInt(stream);
		_maxItemCount = SerializeUtils.ReadInt(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public int ItemId {
		get { return _itemId; }
		set { _itemId = value; }
	}

	public int ItemCount {
		get { return _itemCount; }
		set { _itemCount = value; }
	}

	public int MaxItemCount {
		get { return _maxItemCount; }
		set { _maxItemCount = value; }
	}
}
