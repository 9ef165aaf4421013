/*
 * Carries two rank beans, recharge then consume, with no length prefix, so both must be present in
 * the stream in that order.
 */
using System.IO;

public class ResSyncRechargeRankMessage : Message {
	private RechargeRankDate _recharge;
	private RechargeRankDate _consume;
	public ResSyncRechargeRankMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _recharge);
		SerializeUtils.WriteBean(stream, _consume);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Read order mirrors Serialize: the first bean is the recharge ranking and the second is
		// the consume ranking.
		_recharge = SerializeUtils.ReadBean<RechargeRankDate>(stream);
		_consume = SerializeUtils.ReadBean<RechargeRankDate>(stream);
	}

	public RechargeRankDate Recharge {
		get { return _recharge; }
		set { _recharge = value; }
	}

	public RechargeRankDate Consume {
		get { return _consume; }
		set { _consume = value; }
	}

	public override int GetId() {
		return 122101;
	}
}
