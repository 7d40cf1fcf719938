/*
 * Serializable description of a decal whose texture is loaded on demand from the Decals folder
 * under Resources. By default the id is NoneId and the name is "None".
 */
using System;
using UnityEngine;

[Serializable]

public class DecalData {
	public const string NoneId = "1";

	public string id = NoneId;
	public string name = "None";
	public string textureName;
	public string iconName;

	/// <summary>
	/// Returns null when textureName is empty or the loaded asset is not a Texture2D.
	/// </summary>
	public Texture2D GetTexture()
	{
		Texture2D tex = null;

		if (!String.IsNullOrEmpty(textureName))
		{
			var texObj = Resources.Load("Decals/" + textureName);
			tex = texObj as Texture2D;
		}

		return tex;
	}

	public override string ToString(){
		return string.Format ("[DecalData: id={0}, name={1}, textureName={2}, iconName={3}]", id, name, textureName, iconName);
	}
}
