/*
 * Drives four stat displays and a rating display for the upgrade pane. SetBoundsForTier picks a
 * row of the bounds table and passes each stat's minimum and maximum to its StatDisplay. Set shows
 * the current values, or the current values plus a change. The two-argument Set also asks the
 * pane's car for the rating at the used stage and at the selected stage, so the rating display can
 * show the difference.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StatDisplayGroup : MonoBehaviour 
{
    /// <summary>
    /// Rows are indexed by tier minus one. Each row holds minimum/maximum pairs for power, weight,
    /// grip and gearbox, so tier 3 gets power 435 to 740 and grip 3800 to 16000.
    /// </summary>
    private StatDisplayBounds[] bounds = new StatDisplayBounds[5]
    {
        new StatDisplayBounds(220, 390, 2250, 4000, 2250, 13000, 0, 550), //1per
        new StatDisplayBounds(280, 515, 2250, 3500, 2800, 13000, 0, 690), //2per
        new StatDisplayBounds(435, 740, 2100, 3600, 3800, 16000, 150, 690), //3per
        new StatDisplayBounds(590, 920, 2300, 4000, 6900, 27000, 100, 690), //4per
        new StatDisplayBounds(950, 2050, 2300, 4000, 11000, 93230, 0, 700) //5per
    };

    public StatDisplay power;
    public StatDisplay weight;
    public StatDisplay grip;
    public StatDisplay gearbox;
    public UpgradePane upgradePane;

    public RatingDisplay ratingDisplay;

    class StatDisplayBounds
    {
        /// <summary>
        /// These initial values are replaced by the only constructor, which sets every field.
        /// </summary>
        public int powerMin = 181, powerMax = 1350;
        public int weightMin = 1300, weightMax = 6063;
        public int gripMin = 3174, gripMax = 11950;
        public int gearboxMin = 50, gearboxMax = 520;

        public StatDisplayBounds(int powerMin, int powerMax, int weightMin, int weightMax, int gripMin, int gripMax, int gearboxMin, int gearboxMax)
        {
            this.powerMin = powerMin;
            this.powerMax = powerMax;
            this.weightMin = weightMin;
            this.weightMax = weightMax;
            this.gripMin = gripMin;
            this.gripMax = gripMax;
            this.gearboxMin = gearboxMin;
            this.gearboxMax = gearboxMax;
        }
    }

    /// <summary>
    /// A tier past the table, such as 6 (index 5), returns and keeps the current bounds. A tier of
    /// zero or below gives a negative index, which the array rejects.
    /// </summary>
    public void SetBoundsForTier(int tier)
    {
        if ((tier - 1) >= bounds.Length)
        { return; }
        StatDisplayBounds bound = bounds[tier - 1];
        power.SetBounds(bound.powerMin, bound.powerMax);
        weight.SetBounds(bound.weightMin, bound.weightMax);
        grip.SetBounds(bound.gripMin, bound.gripMax);
        gearbox.SetBounds(bound.gearboxMin, bound.gearboxMax);
    }

    private void OnDisable()
    {
    }

    public void SetNone()
    {
        power.valueDisplay.SetText("-");
        weight.valueDisplay.SetText("-");
        grip.valueDisplay.SetText("-");
        gearbox.valueDisplay.SetText("-");
        ratingDisplay.valueDisplay.SetText("-");
    }

    public void Set(StatGroup current)
    {
        power.Set(current.power);
        weight.Set(current.weight);
        grip.Set(current.grip);
        gearbox.Set(current.gearbox);
    }

    public void Set(StatGroup current, StatGroup change)
    {
        power.Set(current.power, change.power);
        weight.Set(current.weight, change.weight);
        grip.Set(current.grip, change.grip);
        gearbox.Set(current.gearbox, change.gearbox);
        // The old rating uses the stage the car currently has for the pane's upgrade type; the new
        // rating uses the stage selected in the pane.
        int oldRating = upgradePane.playerCar.GetRating(upgradePane.currentUpgradeType,
                                                      upgradePane.playerCar.GetUsedUpgradeStage(upgradePane.currentUpgradeType));
        int newRating = upgradePane.playerCar.GetRating(upgradePane.currentUpgradeType,
                                                      upgradePane.currentUpgradeStage);
        ratingDisplay.SetDisplayChange(oldRating, newRating);
    }

    /// <summary>
    /// The rating setters do nothing while ratingDisplay is unassigned or destroyed, since a Unity
    /// object then tests false.
    /// </summary>
    public void SetRating(int rating)
    {
        if (ratingDisplay)
        {
            ratingDisplay.Set(rating);
        }
    }

    public void SetRating(int oldRating, int newRating)
    {
        if (ratingDisplay)
        {
            ratingDisplay.Set(oldRating, newRating);
        }
    }

    public void SetRatingAnimated(int ratingFrom, int ratingTo)
    {
        if (ratingDisplay)
        {
            ratingDisplay.SetAnimated(ratingFrom, ratingTo);
        }
    }

    public void SetRatingAnimated(int ratingFrom, int ratingTo, int ratingNew)
    {
        if (ratingDisplay)
        {
            ratingDisplay.SetAnimated(ratingFrom, ratingTo, ratingNew);
        }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
