/*
 * Tracks one upgrade's unlocked level, fitted level and delivery end time, and round-trips them
 * through a '.'-joined save string.
 */
using System;
using System.Text;

public class CarUpgradeStatus : IAppendable
{
	const char SaveSeparator = '.';

	private int unlockedLevel;
	private int usedLevel;
	public bool isNew;
	private DateTime deliveryDate;

	public int UnlockedLevel
	{
		get
		{
			return unlockedLevel;
		}
		set
		{
			unlockedLevel = value;
		}
	}
	
	public int UsedLevel
	{
		get
		{
			return usedLevel;
		}
		set
		{
			usedLevel = value;

			// Fitting up to the unlocked level clears isNew, while fitting a lower level leaves
			// isNew unchanged.
			if(usedLevel == unlockedLevel)
				isNew = false;
		}
	}
	
	public int DeliverySeconds
	{
		get
		{
			// Negative time left is clamped to 0 and the result floored, so 90.7 seconds left
			// gives 90.
			float seconds = UnityEngine.Mathf.Clamp((float)(deliveryDate - DateTime.Now).TotalSeconds, 0.0f, int.MaxValue);
			return UnityEngine.Mathf.FloorToInt(seconds);
		}
		set
		{
			deliveryDate = DateTimeStore.Now.AddSeconds(value);
		}
	}
	
	public bool IsBeingDelivered
	{
		get
		{
			return DeliverySeconds > 0;
		}
	}
	
	public void SetDelivery(int seconds)
	{
		// The read is clamped at 0 before the new date is set from now. Example: 40 seconds left
		// plus 60 gives 100.
		DeliverySeconds += seconds;
	}
	
	public StringBuilder AppendTo(StringBuilder builder)
	{
		builder.Append(unlockedLevel).Append(SaveSeparator);
		builder.Append(usedLevel).Append(SaveSeparator);
		// Writes 0 instead of the ticks once delivery has ended. Example: unlocked 3 and used 2
		// with no delivery save as "3.2.0".
		builder.Append(IsBeingDelivered ? deliveryDate.Ticks : 0);

		return builder;
	}
	
	public void Load(string saveString)
	{
		string[] values = saveString.Split(SaveSeparator);
		unlockedLevel = Int32.Parse(values[0]);
		usedLevel = Int32.Parse(values[1]);
		
		// Expects three fields, and any third field other than "0" is read as a tick count. A
		// delivery that ended while the game was closed marks the upgrade as new.
		bool beingDelivered = values[2] != "0";
		
		deliveryDate = beingDelivered ? new DateTime(Int64.Parse(values[2])) : DateTime.Now;
		
		if(beingDelivered && DeliverySeconds <= 0)
			isNew = true;
	}
}
