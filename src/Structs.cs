/*
 * Defines small value types for car stats and upgrade levels, serialized as XML attributes.
 * StatGroup adds and scales six stat fields component by component. UpgradeVals stores seven
 * upgrade levels that can also be read and written by UpgradeType through an indexer, and totals
 * them. Structs only carries the separator constant.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.ComponentModel;

public class Structs
{
	public const char SaveSeparator = '.';
}

[Serializable]
public struct StatGroup
{
	/// <summary>
	/// With XmlSerializer, DefaultValue(0) means a field equal to 0 is left out of the output and
	/// stays 0 when the attribute is absent on read.
	/// </summary>
	[XmlAttribute("power"), DefaultValue(0)]
	public int power;
	[XmlAttribute("weight"), DefaultValue(0)]
	public	int weight;
	[XmlAttribute("grip"), DefaultValue(0)]
	public	int grip;
	
	[XmlAttribute("gearbox"), DefaultValue(0)]
	public	int gearbox;
	[XmlAttribute("nitroTime"), DefaultValue(0)]
	public	int nitroTime;
	[XmlAttribute("nitroPower"), DefaultValue(0)]
	public	int nitroPower;
	
	public StatGroup(int power, int weight, int grip, int gearbox, int nitroTime, int nitroPower) {
		this.power 		= power;
		
		this.weight		= weight;
		this.grip		= grip;
		
		this.gearbox	= gearbox;
		this.nitroTime	= nitroTime;
		this.nitroPower	= nitroPower;
	}
	
	public int Power { get { return power; } }
	private int Weight { get { return weight; } }
	private int Grip { get { return grip; } }
	private int Gearbox { get { return gearbox; } }
	private int NitroTime { get { return nitroTime; } }
	private int NitroPower { get { return nitroPower; } }
	
	override public string ToString() {
		return string.Format ("[StatGroup: power={0}, weight={1}, grip={2}, gearbox={3}, nitroTime={4}, nitroPower={5}]", power, weight, grip, gearbox, nitroTime, nitroPower);
	}
	
	/// <summary>
	/// Adds each field pairwise through the getters, with ints wrapping on overflow in unchecked
	/// code. Example: power 10 and 5 give 15, and the other fields combine the same way.
	/// </summary>
	public static StatGroup operator+(StatGroup stat1, StatGroup stat2) {
		return new StatGroup(
			stat1.Power 	+ stat2.Power,
			stat1.Weight 	+ stat2.Weight,
			stat1.Grip 		+ stat2.Grip,
			stat1.Gearbox 	+ stat2.Gearbox,
			stat1.NitroTime + stat2.NitroTime,
			stat1.NitroPower+ stat2.NitroPower
			);
	}
	/// <summary>
	/// Scales every field by the same integer, so stat * 3 with weight 4 gives weight 12;
	/// multiplying by 0 zeroes the group.
	/// </summary>
	public static StatGroup operator*(StatGroup stat, int number) {
		return new StatGroup(
			stat.Power 		* number,
			stat.Weight 	* number,
			stat.Grip 		* number,
			stat.Gearbox 	* number,
			stat.NitroTime 	* number,
			stat.NitroPower * number
			);
	}
};

[Serializable]
public struct UpgradeVals
{
	/// <summary>
	/// Range only shapes the Unity Inspector; nothing here clamps values outside 0 to 5.
	/// </summary>
	[XmlAttribute("engine")][Range (0f, 5f)] 
	public	int engine; // power
	[XmlAttribute("turbo")][Range (0f, 5f)] 
	public int turbo; // power
	[XmlAttribute("intake")][Range (0f, 5f)] 
	public int intake; // power
	[XmlAttribute("nitro")][Range (0f, 5f)] 
	public	int nitro;
	[XmlAttribute("body")][Range (0f, 5f)] 
	public	int body;
	[XmlAttribute("tires")][Range (0f, 5f)] 
	public	int tires;
	[XmlAttribute("gearbox")][Range (0f, 5f)] 
	public int gearbox;
	
	public UpgradeVals( int engine,
						int turbo,
						int intake,
						int nitro, 
						int body, 
						int tires,
						int gearbox
						) {
		this.engine		= engine;
		this.turbo		= turbo;
		this.intake		= intake;
		this.nitro		= nitro;
		this.body		= body;
		this.tires		= tires;
		this.gearbox	= gearbox;
	}

	/// <summary>
	/// Takes the first seven entries in field order, engine to gearbox. Fewer than seven throws
	/// IndexOutOfRangeException, and extra entries are ignored.
	/// </summary>
	public UpgradeVals(int[] vals)
	{
		engine		= vals[0];
		turbo		= vals[1];
		intake		= vals[2];
		nitro		= vals[3];
		body		= vals[4];
		tires		= vals[5];
		gearbox		= vals[6];
	}

	public static UpgradeVals GetMax()
	{
		return new UpgradeVals(5, 5, 5, 5, 5, 5, 5);
	}
	
	/// <summary>
	/// Because UpgradeVals is a struct, setting through the indexer changes only the variable it is
	/// called on. A copy returned from a property or list is not written back.
	/// </summary>
	public int this[ UpgradeType upgradeType ] {
		get { return GetVal( upgradeType ); }
		set { SetVal( upgradeType , value ); }
	}
	
	/// <summary>
	/// Sums all seven levels; for GetMax the total is 35.
	/// </summary>
	public int GetTotal() {
		return engine + turbo + intake + nitro + body + tires + gearbox;
	}
	
	private int Engine { get { return engine; } }
	private int Turbo { get { return turbo; } }
	private int Intake { get { return intake; } }
	private int Nitro { get { return nitro; } }
	private int Body { get { return body; } }
	private int Tires { get { return tires; } }
	private int Gearbox { get { return gearbox; } }
	
	/// <summary>
	/// An UpgradeType value outside the seven listed cases throws ArgumentOutOfRangeException, both
	/// on read and on write.
	/// </summary>
	private int GetVal( UpgradeType upgradeType )
	{
		switch ( upgradeType )
		{
		case UpgradeType.Engine: return engine;
		case UpgradeType.Turbo: return turbo;
		case UpgradeType.Intake: return intake;
		case UpgradeType.Nitro: return nitro;
		case UpgradeType.Body: return body;
		case UpgradeType.Tires: return tires;
		case UpgradeType.Gearbox: return gearbox;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}
	
	private void SetVal( UpgradeType upgradeType , int val )
	{
		switch ( upgradeType )
		{
		case UpgradeType.Engine:
			engine = val;
			break;
		case UpgradeType.Turbo:
			turbo = val;
			break;
		case UpgradeType.Intake:
			intake = val;
			break;
		case UpgradeType.Nitro:
			nitro = val;
			break;
		case UpgradeType.Body:
			body = val;
			break;
		case UpgradeType.Tires:
			tires = val;
			break;
		case UpgradeType.Gearbox:
			gearbox = val;
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}
	
	override public string ToString() {
		return string.Format ("[UpgradeVals: engine={0}, turbo={1}, intake={2}, nitro={3}, body={4}, tires={5}, gearbox={6}]", engine, turbo, intake, nitro, body, tires, gearbox);
	}
}
