/*
 * Carries a list of AchievementInfo beans under id 108101. Serialize writes a short count followed
 * by each bean, and Deserialize reads that count and then that many beans into the list.
 */
using System.Collections.Generic;
using System.IO;

public class ResAchievementInfosMessage : Message {
	private List<AchievementInfo> _achieveInfo = new List<AchievementInfo>();
	public ResAchievementInfosMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// Count is cast to short, so the list must hold fewer than 32768 entries for the count to
		// read back correctly.
		SerializeUtils.WriteShort(stream, (short)_achieveInfo.Count);
		foreach (AchievementInfo i__achieveInfo in _achieveInfo) {
			SerializeUtils.WriteBean(stream, i__achieveInfo);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _achieveInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _achieveInfo_length; i++) {
			// Entries are appended to the list already in the field, so deserialize into a new
			// instance or old entries stay mixed in.
			_achieveInfo.Add(SerializeUtils.ReadBean<AchievementInfo>(stream));
		}
	}

	public List<AchievementInfo> GetAchieveInfo() {
		return _achieveInfo;
	}
	public void SetAchieveInfo(List<AchievementInfo> achieveInfo) {
		_achieveInfo = achieveInfo;
	}

	public override int GetId() {
		return 108101;
	}
}
