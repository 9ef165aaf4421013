/*
 * Carries two lists, the gang's instance beans and the player's own instance beans, each written
 * as a short count followed by its beans, with instances first. Deserialize reads them back in
 * that order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 帮派的活动(副本)和自己在其中的信息 </summary>
public class ResGangInstanceListMessage : Message {
	private List<GangInstanceInfo> _instances = new List<GangInstanceInfo>();
	private List<GangInstanceSelfInfo> _selfInfos = new List<GangInstanceSelfInfo>();
	public ResGangInstanceListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_instances.Count);
		foreach (GangInstanceInfo i__instances in _instances) {
			SerializeUtils.WriteBean(stream, i__instances);
		}
		SerializeUtils.WriteShort(stream, (short)_selfInfos.Count);
		foreach (GangInstanceSelfInfo i__selfInfos in _selfInfos) {
			SerializeUtils.WriteBean(stream, i__selfInfos);
		}
	}

	/// <summary>
	/// Both loops append to the lists created at construction, which have no setters, so an
	/// instance should be deserialized only once.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		int _instances_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _instances_length; i++) {
			_instances.Add(SerializeUtils.ReadBean<GangInstanceInfo>(stream));
		}
		int _selfInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _selfInfos_length; i++) {
			_selfInfos.Add(SerializeUtils.ReadBean<GangInstanceSelfInfo>(stream));
		}
	}

	/// <summary>
	/// Returns the live list that Deserialize filled.
	/// </summary>
	public List<GangInstanceInfo> GetInstances() {
		return _instances;
	}

	public List<GangInstanceSelfInfo> GetSelfInfos() {
		return _selfInfos;
	}

	public override int GetId() {
		return 163201;
	}
}
