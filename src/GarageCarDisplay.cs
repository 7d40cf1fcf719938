/*
 * Spawns a garage entry for a player car from its prefab and fills its picture, info panel and
 * current stats. SetRoller hands the entry's button a Roller.
 */
using UnityEngine;

public class GarageCarDisplay : MonoBehaviour
{
    private const string PrefabPath = "Prefabs/GarageCarDisplay";

    public GaragePane control;

    public SpriteRenderer pic;

    public CarInfoDisplay carInfoDisplay;

    public StatDisplayGroup statsDisplay;

    public MenuButton button;

    public static GarageCarDisplay Create(PlayerCar playerCar)
    {
        // Spawned at the origin and filled at once, so Create returns a ready display.
        GarageCarDisplay garageCarDisplay = CreationHelper.Spawn<GarageCarDisplay>(PrefabPath, default(Vector3));
        garageCarDisplay.Init(playerCar);
        return garageCarDisplay;
    }

    public void Init(PlayerCar playerCar)
    {
        pic.sprite = MenuSprites.Instance.GetCarSprite(playerCar.carId);
        carInfoDisplay.SetPlayerCar(playerCar);
        statsDisplay.Set(playerCar.GetCurrentStats());
    }

    public void SetRoller(Roller roller)
    {
        button.roller = roller;
    }

    public void ButtonAction()
    {
    }
}
