/*
 * Displays one ranking row. Set writes the ordinal rank, the name passed through ShortenTo(12),
 * the car name and the trophy sprite. SetColor tints only the three text fields.
 */
using UnityEngine;

public class RankingWindowItem : MonoBehaviour
{

    public SpritableTextMeshPro positionDisplay, nameDisplay, carDisplay;
    public SpriteRenderer trophyDisplay;
    public SpriteRenderer underlay;

    public void Set(int position, string name, string carName, Sprite trophySprite, Sprite underlaySprite)
    {
        positionDisplay.SetText(position.IntToOrdinal());
        nameDisplay.SetText(name.ShortenTo(12));
        carDisplay.SetText(carName);
        trophyDisplay.sprite = trophySprite;
    }

    public void SetColor(Color color)
    {
        positionDisplay.tmPro.color = color;
        nameDisplay.tmPro.color = color;
        carDisplay.tmPro.color = color;
    }
}
