/// <summary> 网络消息基类: 每个消息有唯一的id, 由 SerializeUtils 读写消息体 </summary>
public abstract class Message : IMessageSerialize {
	public abstract void Serialize(System.IO.Stream stream);

	public abstract void Deserialize(System.IO.Stream stream);

	public abstract int GetId();
}
