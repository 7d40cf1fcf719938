/*
 * Shows a tier's localized label and enlarges that tier's indicator while dimming the rest. Init
 * must run before SetTier.
 */
using UnityEngine;

public class MapTierDisplay : MonoBehaviour {
	public TMPStringLabel label;

	public Transform[] tierIndicators;

	private Vector3 initialIndicatorScale;

	public void Init() {
		// Before Init this field is Vector3.zero, and SetTier would apply that scale to every
		// indicator.
		initialIndicatorScale = tierIndicators[0].localScale;
	}

	public void SetTier(int tier) {
		label.Init();

		label.RefreshWithId(GetTierStringId(tier));

		for (int i = 0; i < tierIndicators.Length; ++i) {
			// tier is 1-based: tier 2 highlights index 1 at 1.5x scale and full alpha, while the
			// others get the base scale and 0.6 alpha.
			tierIndicators[i].localScale = i == tier - 1 ? initialIndicatorScale * 1.5f : initialIndicatorScale;
			tierIndicators[i].GetComponent<SpriteRenderer>().SetSpriteAlpha(i == tier - 1 ? 1f : 0.6f);
		}
	}

	public string GetTierStringId(int tier) {
		return "tier_" + tier + "_label";
	}
}
