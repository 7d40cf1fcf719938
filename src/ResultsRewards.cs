/*
 * Fills the results reward table from four cash amounts and one premium amount, and computes the
 * cash total here as their sum. SetRewards sets every row at once. SetAnimated starts each row's
 * animation, plays the roll sound and reveals the total label, all using one shared delay value.
 */
using UnityEngine;

public class ResultsRewards : MonoBehaviour
{
	public ResultsReward raceFinishReward;

	public ResultsReward idealShiftsReward;

	public ResultsReward idealStartReward;

	public ResultsReward bonusDecalsReward;

	public ResultsReward totalCashReward;

	public ResultsReward totalPremiumReward;

	private Vector3 initialDividerPos;

	private int total;

	public GameObject totalLabel;

	public void SetRewards(int raceFinishAmount, int idealShiftsAmount, int idealStartAmount, int bonusDecalAmount, int premiumAmount)
	{
		raceFinishReward.Set(raceFinishAmount);
		idealShiftsReward.Set(idealShiftsAmount);
		idealStartReward.Set(idealStartAmount);
		bonusDecalsReward.Set(bonusDecalAmount);
		// Premium currency is not part of this total: 500, 200, 100 and 50 give 850 whatever
		// premiumAmount is.
		int reward = raceFinishAmount + idealShiftsAmount + idealStartAmount + bonusDecalAmount;
		totalCashReward.Set(reward);
		// A zero or negative premium amount hides the premium row instead of showing it.
		if (premiumAmount > 0)
		{
			totalPremiumReward.Set(premiumAmount);
		}
		else
		{
			totalPremiumReward.SetActive(active: false);
		}
	}

	public void SetAnimated(int raceFinishAmount, int idealShiftsAmount, int idealStartAmount, int bonusDecalAmount, int premiumAmount, float delay)
	{
		// The passed delay is replaced by zero, so every row animation, the sound and the total
		// label start immediately.
		delay = 0f;
		raceFinishReward.SetAnimated(raceFinishAmount, delay);
		idealShiftsReward.SetAnimated(idealShiftsAmount, delay);
		idealStartReward.SetAnimated(idealStartAmount, delay);
		bonusDecalsReward.SetAnimated(bonusDecalAmount, delay);
		total = raceFinishAmount + idealShiftsAmount + idealStartAmount + bonusDecalAmount;
		totalCashReward.SetAnimated(total, delay);
		if (premiumAmount > 0)
		{
			totalPremiumReward.SetAnimated(premiumAmount, delay);
		}
		else
		{
			totalPremiumReward.SetActive(active: false);
		}
		totalLabel.SetActive(value: false);
		this.Invoke(PlaySound, delay);
		this.Invoke(ShowTotalLabel, delay);
	}

	private void PlaySound()
	{
		MenuAudio.instance.PlayResultsRoll();
	}

	public void ForceFinish()
	{
		// CancelInvoke stops pending MonoBehaviour invokes on this component; the label is then
		// shown directly.
		CancelInvoke();
		ShowTotalLabel();
	}

	private void ShowTotalLabel()
	{
		totalLabel.SetActive(value: true);
	}

	public void SetActive(bool active)
	{
		base.gameObject.SetActive(active);
	}
}
