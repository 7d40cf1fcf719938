/*
 * Localized text label built on FontLabel: Refresh looks id up in StringManager, formats it with
 * parameters and writes the result to display, and any exception during lookup or formatting shows
 * a fixed marker instead.
 */
using System;
using UnityEngine;

public class StringLabel : FontLabel
{
	public string id;

	private float maxWidth;

	public string[] parameters;

	/// <summary>
	/// Only labels that already have an id initialize and refresh themselves automatically.
	/// </summary>
	protected override void AutoInit()
	{
		if (!initialized && !string.IsNullOrEmpty(id))
		{
			Init();

			if (!refreshed)
			{
				Refresh();
			}
		}
	}

	public void Refresh(string id, params string[] parameters)
	{
		this.id = id;
		this.parameters = parameters;
		Refresh();
	}

	public override void Refresh()
	{
		base.Refresh();

		try
		{
			if (!string.IsNullOrEmpty(id))
			{
                string str = StringManager.Get(id);
                // For example, "{0} races" with parameters ["3"] gives "3 races". Null parameters
                // make string.Format throw, which shows the marker.
                display.text = string.Format(str, parameters);
			}
			else
			{
				// An empty or null id clears the text and does not query StringManager.
				display.text = string.Empty;
			}
		}
		catch (Exception)
		{
			display.text = "#FOARGH";
		}
	}

	public void SetId(string id)
	{
		this.id = id;
	}

	public void RefreshWithId(string id)
	{
		this.id = id;
		Refresh();
	}

	public void RefreshWithParams(params string[] parameters)
	{
		this.parameters = parameters;
		Refresh();
	}

	public void SetParams(params string[] parameters)
	{
		this.parameters = parameters;
	}

	#region text alpha
	public void SetAlpha(float alpha)
	{
		display.SetAlpha(alpha);
	}

	public float GetAlpha()
	{
		return display.color.a;
	}
	#endregion
}
