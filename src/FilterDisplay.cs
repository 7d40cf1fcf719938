/*
 * Fills the dealer hint label for a car filter. A tier id longer than one character passes only
 * its second character, e.g. "t3" gives "3"; shorter ids pass whole. Other filter types leave the
 * label unchanged.
 */
using UnityEngine;

public class FilterDisplay : MonoBehaviour
{
    public SpriteRenderer picRenderer;
    public TMPStringLabel label;

    public void SetFilter(CarFilterType filterType, string id)
    {
        switch (filterType)
        {
            case CarFilterType.Tier:
                label.Refresh("dealer_tap_to_see_cars_tier", new string[1]
                {
                    id.Length > 1 ? id.Substring(1, 1) : id
                });
                break;
            case CarFilterType.Manufacturer:
                label.Refresh("dealer_tap_to_see_cars_manu", new string[1]
                {
                    "THIS MANU"
                });
                break;
        }
    }

    public void SetActive(bool active)
    {
        base.gameObject.SetActive(active);
    }
}
