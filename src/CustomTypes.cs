/*
 * Reward and Price hold game currency amounts as plain value types, and the XML attributes give
 * each field a short name. Reward adds three amounts together field by field. Price tests which of
 * its two amounts are set, and it turns itself into a dot-joined string with GetSave and back with
 * LoadFrom.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]	//for editor saving purposes
public struct Reward
{
	[XmlAttribute("cash")]
	public int cash;
	[XmlAttribute("premium")]
	public int premiumCurrency;
	[XmlAttribute("xp")]
	public int xp;
	
	public Reward(int cash, int premiumCurrency, int xp)
	{
		this.cash = cash;
		this.premiumCurrency = premiumCurrency;
		this.xp = xp;
	}
	
	public int Cash
	{
		get
		{
			return cash;
		}
		
		set
		{
			cash = value;
		}
	}

	public int PremiumCurrency
	{
		get
		{
			return premiumCurrency;
		}
		
		set
		{
			premiumCurrency = value;
		}
	}

	public int Xp
	{
		get
		{
			return xp;
		}
		
		set
		{
			xp = value;
		}
	}

	public override string ToString()
	{
		return string.Format ("[Reward: Cash={0}, PremiumCurrency={1}, Xp={2}]", Cash, PremiumCurrency, Xp);
	}

	/// <summary>
	/// Each currency is added on its own, so (100, 2, 10) + (50, 0, 5) gives (150, 2, 15).
	/// </summary>
	public static Reward operator +(Reward reward1, Reward reward2)
	{
		return new Reward( 
			reward1.Cash + reward2.Cash, 
			reward1.PremiumCurrency + reward2.PremiumCurrency, 
			reward1.Xp + reward2.Xp );
	}
}

[System.Serializable]	//for editor saving purposes
[XmlTypeAttribute(TypeName = "price")]
public struct Price
{
	[XmlAttribute("cash")]
	public int cash;
	[XmlAttribute("premium")]
	public int premiumCurrency;

	public Price(int cash, int premiumCurrency)
	{
		this.cash = cash;
		this.premiumCurrency = premiumCurrency;
	}
	
	public int Cash
	{
		get
		{
			return cash;
		}
	}
	
	public int PremiumCurrency
	{
		get
		{
			return premiumCurrency;
		}
	}

	/// <summary>
	/// An amount counts as set only when it is above zero, so Price(0, 5) has a price and a premium
	/// price but not both prices.
	/// </summary>
	public bool HasBothPrices()
	{
		return Cash > 0 && PremiumCurrency > 0;
	}

	public bool HasAnyPrice()
	{
		return Cash > 0 || PremiumCurrency > 0;
	}

	public bool HasCashPrice()
	{
		return Cash > 0;
	}

	public bool HasPremiumPrice()
	{
		return PremiumCurrency > 0;
	}

	/// <summary>
	/// Reverses GetSave, so "300.5" gives cash 300 and premium 5. If the helper returns fewer than
	/// two values, the array indexing throws.
	/// </summary>
	public static Price LoadFrom(string data)
	{
		int[] ints = Helper.ParseStringToIntArray(data, '.');
		return new Price(ints[0], ints[1]);
	}
	
	/// <summary>
	/// Writes cash first and premium second, which is the order LoadFrom reads back.
	/// </summary>
	public string GetSave()
	{
		return Cash + "." + PremiumCurrency;
	}

	public override string ToString()
	{
		return string.Format ("[Price: cash={0}, premium={1}]", Cash, PremiumCurrency);
	}
}
