/// <summary> 活动推广 </summary>
public enum CampGeneralize {
	None = 0,
}
