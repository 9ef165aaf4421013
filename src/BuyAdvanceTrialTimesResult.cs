/// <summary>
/// Outcome of buying trial attempts: Success, NoBuyTimes or NotEnoughSoul.
/// </summary>
public enum BuyAdvanceTrialTimesResult
{
	Success,
	NoBuyTimes,
	NotEnoughSoul,
}
