/*
 * Serializable data for one upgrade level: price, stat change, rank modifier, delivery delay and
 * skip cost, XP and description. HasDelivery is true only for a positive deliveryDelay.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// CarUpgrade holds information about a car upgrades.
/// </summary>

[Serializable, XmlType("upgrade")]
public class Upgrade {
	[XmlAttribute("level")]
    public int level = 0;
    public Price price;
    public StatGroup statChange;
	public int rankModifier = 0;
	public int deliveryDelay = 0;	
    public int deliverySkipCost = 0;
    public int xp = 0;
    public string description = "upgrade_stock";

    public Upgrade() {
    }

    public bool HasDelivery() {
		return deliveryDelay > 0;
	}
}
