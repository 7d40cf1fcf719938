/*
 * Serializable data holders for car customization: decal price and cash bonus, part groups with
 * price and win reward, and three-color paint presets, all of which Unity can serialize as fields.
 */
using UnityEngine;

[System.Serializable]
public class CarDecalData
{
	public Price price;
	public int cashBonus = 0;
	public string decalId = "1";
}

[System.Serializable]
public class CarPartGroupData
{
    public string id;
    public string path;
    public string displayName;
    public Price price;
    public Reward winReward;
}

[System.Serializable]
public class CarColorPreset
{
    public Color bodyColor;
    public Color specColor;
    public Color shader;

    public CarColorPreset() { }
	public CarColorPreset(Color bodyColor, Color specColor, Color shader)
	{
		this.bodyColor = bodyColor;
		this.specColor = specColor;
		this.shader = shader;
	}
}
