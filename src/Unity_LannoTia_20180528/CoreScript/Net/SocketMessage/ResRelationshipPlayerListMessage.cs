/*
 * Holds two lists of relationship players, the black list first and then the friend list. Each
 * list is sent as a short count followed by that many beans, and Deserialize reads them in the
 * same order.
 */
using System.Collections.Generic;
using System.IO;

public class ResRelationshipPlayerListMessage : Message {
		private List<RelationshipPlayer> _blackPlayerList = new List<RelationshipPlayer>();
		private List<RelationshipPlayer> _friendList = new List<RelationshipPlayer>();
	public ResRelationshipPlayerListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// The black list block must come first, because nothing in the stream marks where one list
		// ends and the other begins except the counts.
		SerializeUtils.WriteShort(stream, (short)_blackPlayerList.Count);
		foreach (RelationshipPlayer i__blackPlayerList in _blackPlayerList) {
			SerializeUtils.WriteBean(stream, i__blackPlayerList);
		}
		SerializeUtils.WriteShort(stream, (short)_friendList.Count);
		foreach (RelationshipPlayer i__friendList in _friendList) {
			SerializeUtils.WriteBean(stream, i__friendList);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _blackPlayerList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _blackPlayerList_length; i++) {
			// Items are appended to the existing list, which is empty on a freshly constructed
			// instance.
			_blackPlayerList.Add(SerializeUtils.ReadBean<RelationshipPlayer>(stream));
		}
		int _friendList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _friendList_length; i++) {
			_friendList.Add(SerializeUtils.ReadBean<RelationshipPlayer>(stream));
		}
	}

	/// <summary>
	/// This returns the live list, so any changes the caller makes show up in the next Serialize.
	/// </summary>
	public List<RelationshipPlayer> GetBlackPlayerList() {
		return _blackPlayerList;
	}
	public void SetBlackPlayerList(List<RelationshipPlayer> blackPlayerList) {
		_blackPlayerList = blackPlayerList;
	}

	public List<RelationshipPlayer> GetFriendList() {
		return _friendList;
	}
	public void SetFriendList(List<RelationshipPlayer> friendList) {
		_friendList = friendList;
	}

	public override int GetId() {
		return 223104;
	}
}
