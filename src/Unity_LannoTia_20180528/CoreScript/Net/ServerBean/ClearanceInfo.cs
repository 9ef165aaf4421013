/*
 * Carries a list of star ratings across the network: Serialize writes a 16-bit count and then each
 * rating as an int, and Deserialize reads them back in that same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 关卡通关信息 </summary>
public class ClearanceInfo : IMessageSerialize {
	private List<int> _evaluateStars = new List<int>();
	public ClearanceInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_evaluateStars.Count);
		foreach (int i__evaluateStars in _evaluateStars) {
			SerializeUtils.WriteInt(stream, i__evaluateStars);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		// Ratings are appended to the list created with the instance rather than replacing it, so
		// only a fresh object ends up holding exactly the streamed ratings.
		int _evaluateStars_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _evaluateStars_length; i++) {
			_evaluateStars.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public List<int> GetEvaluateStars() {
		return _evaluateStars;
	}
	public void SetEvaluateStars(List<int> evaluateStars) {
		_evaluateStars = evaluateStars;
	}
}
