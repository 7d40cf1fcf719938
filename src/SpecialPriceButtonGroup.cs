/*
 * Shows a promotional price pair with a discount and a cash bonus. Set formats all four values,
 * but the bonus text is only pushed to its display in OnEnable, so Set must run before the group
 * is enabled. If the group is already active, the new bonus shows only after it is re-enabled.
 */
using UnityEngine;

public class SpecialPriceButtonGroup : MonoBehaviour
{
    public SpritableTextMeshPro inactivePriceDisplay;
    public SpritableTextMeshPro activePriceDisplay;
    public SpritableTextMeshPro discountDisplay;
    public SpritableTextMeshPro bonusDisplay;
    private string bonusText;

    public void Set(int inactivePrice, int activePrice, int bonus, int discount)
    {
        inactivePriceDisplay.SetText(inactivePrice.ToString("n0", FormatHelper.numberFormatter));
        activePriceDisplay.SetText(activePrice.ToString("n0", FormatHelper.numberFormatter));
        // The localised bonus template has its "[cabl]" token swapped for "[cash]" before the
        // formatted bonus fills {0}.
        bonusText = string.Format(StringManager.Get("dealer_promo_bonus").Replace("[cabl]", "[cash]"), bonus.ToString("n0", FormatHelper.numberFormatter));
        // A discount of 25 is shown as "-25%".
        discountDisplay.SetText(string.Format("-{0}%", discount.ToString()));
    }

    private void OnEnable()
    {
        bonusDisplay.SetText(bonusText);
    }

    public void SetActive(bool active)
    {
        base.gameObject.SetActive(active);
    }
}
