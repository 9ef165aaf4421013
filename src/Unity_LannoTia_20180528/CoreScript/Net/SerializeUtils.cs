/*
 * Converts primitives, strings and nested message objects to a byte stream and back; each Read
 * method must consume exactly what its Write counterpart emitted. Wider types are built from
 * narrower ones, so longs, ints and floats all pass through WriteShort and ReadShort.
 */
using System.IO;
using System.Text;

/// <summary>
/// 消息读写: 数值按大端序(网络字节序)写入;
/// 字符串为 short 字节长度 + UTF-8 字节; bean 前有一个字节标记(1 有, 0 为 null).
/// </summary>
public static class SerializeUtils {
	public static void WriteByte(Stream stream, byte value) {
		stream.WriteByte(value);
	}

	/// <summary>
	/// Stream.ReadByte returns -1 at the end of the stream, and this turns it into an exception
	/// instead of a 255 byte.
	/// </summary>
	public static byte ReadByte(Stream stream) {
		int value = stream.ReadByte();
		if (value < 0) {
			throw new EndOfStreamException();
		}
		return (byte)value;
	}

	public static void WriteBool(Stream stream, bool value) {
		WriteByte(stream, (byte)(value ? 1 : 0));
	}

	public static bool ReadBool(Stream stream) {
		return ReadByte(stream) != 0;
	}

	public static void WriteShort(Stream stream, short value) {
		stream.WriteByte((byte)(value >> 8));
		stream.WriteByte((byte)value);
	}

	public static short ReadShort(Stream stream) {
		// C# evaluates operands left to right, so the high byte is read first.
		return (short)((ReadByte(stream) << 8) | ReadByte(stream));
	}

	public static void WriteInt(Stream stream, int value) {
		WriteShort(stream, (short)(value >> 16));
		WriteShort(stream, (short)value);
	}

	public static int ReadInt(Stream stream) {
		// ReadShort sign-extends, so for 0x0001FFFF the low short is -1 and without the mask the
		// result would be -1 instead of 131071.
		return (ReadShort(stream) << 16) | (ReadShort(stream) & 0xFFFF);
	}

	public static void WriteLong(Stream stream, long value) {
		WriteInt(stream, (int)(value >> 32));
		WriteInt(stream, (int)value);
	}

	public static long ReadLong(Stream stream) {
		return ((long)ReadInt(stream) << 32) | (ReadInt(stream) & 0xFFFFFFFFL);
	}

	public static void WriteFloat(Stream stream, float value) {
		WriteInt(stream, System.BitConverter.SingleToInt32Bits(value));
	}

	public static float ReadFloat(Stream stream) {
		return System.BitConverter.Int32BitsToSingle(ReadInt(stream));
	}

	public static void WriteString(Stream stream, string value) {
		// A null string reads back as "".
		byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
		WriteShort(stream, (short)bytes.Length);
		stream.Write(bytes, 0, bytes.Length);
	}

	public static string ReadString(Stream stream) {
		// The mask makes the length unsigned, so 40000 bytes written as short -25536 reads back as
		// 40000.
		int length = ReadShort(stream) & 0xFFFF;
		return Encoding.UTF8.GetString(ReadBytes(stream, length));
	}

	public static void WriteBean(Stream stream, IMessageSerialize bean) {
		WriteBool(stream, bean != null);
		if (bean != null) {
			bean.Serialize(stream);
		}
	}

	public static T ReadBean<T>(Stream stream) where T : IMessageSerialize, new() {
		if (!ReadBool(stream)) {
			// A zero marker gives default(T), which is null for class types.
			return default(T);
		}
		T bean = new T();
		bean.Deserialize(stream);
		return bean;
	}

	private static byte[] ReadBytes(Stream stream, int length) {
		byte[] bytes = new byte[length];
		int offset = 0;
		// Stream.Read may return fewer bytes than requested, so this loops until the buffer is
		// full.
		while (offset < length) {
			int read = stream.Read(bytes, offset, length - offset);
			if (read <= 0) {
				throw new EndOfStreamException();
			}
			offset += read;
		}
		return bytes;
	}
}
