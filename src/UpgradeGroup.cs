/*
 * Holds the ordered upgrade levels of one type and computes stat differences between levels.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Holds upgrades for a specific feature
/// </summary>
[Serializable, XmlType("upgradeGroup")]
public class UpgradeGroup
{
	[XmlAttribute("type")]
    public UpgradeType type;
    public Upgrade[] upgrades = new Upgrade[0];

    public UpgradeGroup() {
        this.type = UpgradeType.Engine;
    }

    public UpgradeGroup(UpgradeType type) {
        this.type = type;
    }

    /// <summary>
    /// Level N's stats include the statChange of levels 0..N. Moving from 1 to 3 therefore sums
    /// levels 2 and 3, and moving from 3 to 1 sums levels 3 and 2 negated. Equal levels return an
    /// empty StatGroup.
    /// </summary>
    public StatGroup DifferenceBetween(int startLevel, int endLevel){
        if(startLevel == endLevel){
            return new StatGroup();
        }
        int dif = startLevel - endLevel > 0 ? -1 : 1;
        int start = dif < 0 ? startLevel : startLevel + dif;
        if(dif < 0){
            endLevel -= dif;
        }

        StatGroup sum = new StatGroup();
        for(; start != endLevel + dif; start += dif){
            sum += this.upgrades[start].statChange * dif;
        }

        return sum;
    }
}
