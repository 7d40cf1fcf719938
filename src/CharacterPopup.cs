/*
 * A Popup that shows a character picture in pic, either given as a sprite or looked up by name
 * through MenuSprites.
 */
using UnityEngine;

public class CharacterPopup : Popup
{
	public SpriteRenderer pic;
	public SpriteRenderer girl;
    public Sprite mechanicGirl;

	public void SetPic( string spriteName )
	{
		SetPic( MenuSprites.GetBigCharacterSprite( spriteName ) );
	}

	public void SetPic( Sprite sprite )
	{
		pic.sprite = sprite;
	}
}
