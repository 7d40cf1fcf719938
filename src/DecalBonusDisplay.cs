/*
 * Shows a decal's cash bonus as a whole number, grouped by FormatHelper.numberFormatter.
 */
using UnityEngine;

public class DecalBonusDisplay : MonoBehaviour
{
    public SpritableTextMeshPro bonusDisplay;

    public void SetBonus(int bonus)
    {
        bonusDisplay.SetText(bonus.ToString("n0", FormatHelper.numberFormatter));
    }

    public void SetActive(bool active)
    {
        base.gameObject.SetActive(active);
    }
}
