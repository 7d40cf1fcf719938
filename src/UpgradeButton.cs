/*
 * Toggle menu button carrying the upgrade type that UpgradeButtonGroup compares.
 */
using UnityEngine;

public class UpgradeButton : ToggleMenuButton
{
    public UpgradeType upgradeType;
}
