/// <summary>
/// State of one daily race. DailyManager saves each as one digit, so values stay below 10, and a
/// fresh state array must read as Inactive.
/// </summary>
public enum DailyState
{
	Inactive = 0,
	Active = 1,
	ActiveFailed = 2,
	Completed = 3,
	Failed = 4
}
