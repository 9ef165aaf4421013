/*
 * Carries one gang log entry: its type, a timestamp and a list of text arguments. Serialize writes
 * an int, a long, then a 16-bit count and each argument as a string, and Deserialize reads them
 * back in that order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 帮派日志 </summary>
public class GangEventInfo : IMessageSerialize {
	private int _type; // 日志类型(帮派日志表)
	private long _time; // 时间(ms)
	private List<string> _args = new List<string>(); // 日志文字里的参数
	public GangEventInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteLong(stream, _time);
		// An entry with two arguments writes the count 2 and then both strings in list order, so
		// each argument keeps its position through the round trip.
		SerializeUtils.WriteShort(stream, (short)_args.Count);
		foreach (string i__args in _args) {
			SerializeUtils.WriteString(stream, i__args);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_time = SerializeUtils.ReadLong(stream);
		int _args_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _args_length; i++) {
			_args.Add(SerializeUtils.ReadString(stream));
		}
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public long Time {
		get { return _time; }
		set { _time = value; }
	}

	public List<string> GetArgs() {
		return _args;
	}
	public void SetArgs(List<string> args) {
		_args = args;
	}
}
