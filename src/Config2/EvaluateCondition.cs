/// <summary>
/// A star condition of a level difficulty: the kind of condition (1 = the first star text of the level setting) and its count.
/// </summary>
[System.Serializable]
public struct EvaluateCondition
{
	public int	type;
	public int	count;
}
