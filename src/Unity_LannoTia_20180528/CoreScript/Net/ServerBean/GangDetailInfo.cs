/*
 * Expands a gang into its full details: a nested GangInfo bean first, then level, experience and
 * build points as ints, then a 16-bit member count and that many GangMemberInfo beans. Deserialize
 * mirrors the same order and appends the members to the list created with the instance.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 帮派详细信息 </summary>
public class GangDetailInfo : IMessageSerialize {
	private GangInfo _info;
	/// <summary>
	/// This level travels separately from the GangLevel inside the nested GangInfo, and nothing
	/// here keeps the two equal.
	/// </summary>
	private int _level;
	private int _gangExp; // 帮会经验
	private int _gangBuildPoint; // 建设点
	private List<GangMemberInfo> _members = new List<GangMemberInfo>();
	public GangDetailInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		// The summary bean leads the record, so a reader must consume a whole GangInfo before it
		// reaches the level.
		SerializeUtils.WriteBean(stream, _info);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _gangExp);
		SerializeUtils.WriteInt(stream, _gangBuildPoint);
		SerializeUtils.WriteShort(stream, (short)_members.Count);
		foreach (GangMemberInfo i__members in _members) {
			SerializeUtils.WriteBean(stream, i__members);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_info = SerializeUtils.ReadBean<GangInfo>(stream);
		_level = SerializeUtils.ReadInt(stream);
		_gangExp = SerializeUtils.ReadInt(stream);
		_gangBuildPoint = SerializeUtils.ReadInt(stream);
		int _members_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _members_length; i++) {
			_members.Add(SerializeUtils.ReadBean<GangMemberInfo>(stream));
		}
	}

	public GangInfo Info {
		get { return _info; }
		set { _info = value; }
	}

	public int Level {
		get { return _level; }
		set { _level = value; }
	}

	public int GangExp {
		get { return _gangExp; }
		set { _gangExp = value; }
	}

	public int GangBuildPoint {
		get { return _gangBuildPoint; }
		set { _gangBuildPoint = value; }
	}

	public List<GangMemberInfo> GetMembers() {
		return _members;
	}
	public void SetMembers(List<GangMemberInfo> members) {
		_members = members;
	}
}
