/// <summary> 操作模式 </summary>
public enum ControllMode {
	Manual = 0,
	Gesture = 1,
}
