/*
 * Carries two short-counted lists of CharacterAttributeInfo under id 316101, one for the player
 * side and one for the enemy side. The player list is always written and read first, and each list
 * has its own count, so the two sides can have different sizes or be empty.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 战斗双方角色的战斗属性(服务器有的才给) </summary>
public class ResBattleAttributeMessage : Message {
	private List<CharacterAttributeInfo> _playerAttributes = new List<CharacterAttributeInfo>();
	private List<CharacterAttributeInfo> _enemyAttributes = new List<CharacterAttributeInfo>();
	public ResBattleAttributeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// Each list is a short count followed by its beans. A side with 32768 or more entries
		// would not round-trip through the short cast.
		SerializeUtils.WriteShort(stream, (short)_playerAttributes.Count);
		foreach (CharacterAttributeInfo i__playerAttributes in _playerAttributes) {
			SerializeUtils.WriteBean(stream, i__playerAttributes);
		}
		SerializeUtils.WriteShort(stream, (short)_enemyAttributes.Count);
		foreach (CharacterAttributeInfo i__enemyAttributes in _enemyAttributes) {
			SerializeUtils.WriteBean(stream, i__enemyAttributes);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// The player count is read, and exactly that many beans are consumed before the enemy
		// count is read. A wrong count here would misread the whole enemy list.
		int _playerAttributes_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _playerAttributes_length; i++) {
			// Appends to the existing list, so this expects a new instance.
			_playerAttributes.Add(SerializeUtils.ReadBean<CharacterAttributeInfo>(stream));
		}
		int _enemyAttributes_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _enemyAttributes_length; i++) {
			_enemyAttributes.Add(SerializeUtils.ReadBean<CharacterAttributeInfo>(stream));
		}
	}

	public List<CharacterAttributeInfo> GetPlayerAttributes() {
		return _playerAttributes;
	}
	public void SetPlayerAttributes(List<CharacterAttributeInfo> playerAttributes) {
		_playerAttributes = playerAttributes;
	}

	/// <summary>
	/// Both getters return the live lists, not copies.
	/// </summary>
	public List<CharacterAttributeInfo> GetEnemyAttributes() {
		return _enemyAttributes;
	}
	public void SetEnemyAttributes(List<CharacterAttributeInfo> enemyAttributes) {
		_enemyAttributes = enemyAttributes;
	}

	public override int GetId() {
		return 316101;
	}
}
