/*
 * Carries a lottery type int followed by a short-counted list of LotteryRewardItem beans, in that
 * order on the stream.
 */
using System.Collections.Generic;
using System.IO;

public class ResLotteryRewardMessage : Message {
	private int _type; // 祈愿类型(LotteryType)
	private List<LotteryRewardItem> _rewardItems = new List<LotteryRewardItem>();
	public ResLotteryRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		// The count is sent as a short, so the list must stay within 32767 items to round-trip.
		SerializeUtils.WriteShort(stream, (short)_rewardItems.Count);
		foreach (LotteryRewardItem i__rewardItems in _rewardItems) {
			SerializeUtils.WriteBean(stream, i__rewardItems);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		// Items append to the existing list, and a negative count yields no items.
		int _rewardItems_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardItems_length; i++) {
			_rewardItems.Add(SerializeUtils.ReadBean<LotteryRewardItem>(stream));
		}
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public List<LotteryRewardItem> GetRewardItems() {
		return _rewardItems;
	}
	public void SetRewardItems(List<LotteryRewardItem> rewardItems) {
		_rewardItems = rewardItems;
	}

	public override int GetId() {
		return 207102;
	}
}
