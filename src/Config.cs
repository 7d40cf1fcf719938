/// <summary>
/// Fixed game settings.
/// </summary>
public static class Config
{
	public static class State
	{
		/// <summary>
		/// Last tutorial step before the player may switch cars: the first car is bought after it.
		/// </summary>
		public const TutorialStep TUTORIAL__SWITCH_CAR = TutorialStep.BuyCarReceivedMoney;
	}
}
