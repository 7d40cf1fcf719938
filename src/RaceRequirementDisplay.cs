/*
 * Requirement display whose only effect is SetActive, which shows or hides its whole game object.
 */
using UnityEngine;

public class RaceRequirementDisplay : MonoBehaviour 
{
	public SpriteRenderer pic;
	public TextMesh carNameDisplay;

	public void ShowTier(string tier)
	{
	}

	public void ShowCar(string carId)
	{
	}

	public void ShowBrand(string brandId)
	{
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
