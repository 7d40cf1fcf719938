/*
 * Shows a car's name and rating in two text fields, plus a tier icon when a player car is shown.
 * It reads either a catalogue CarData, a specific PlayerCar, or the CarManager's current player
 * car. currentCar remembers the last car shown. A press opens the garage pane when the player owns
 * cars.
 */
using UnityEngine;

public class CarInfoDisplay : MonoBehaviour 
{
    public SpritableTextMeshPro carNameDisplay;
    public SpriteRenderer tierPic;
    public SpritableTextMeshPro rankDisplay;

    CarData currentCar;

    /// <summary>
    /// Refreshes only when the car changes. After SetPlayerCar or SetCurrentPlayerCar stores the
    /// same CarData, this call keeps the player rating already shown instead of ratingBase.
    /// </summary>
    public void SetCar(CarData carData)
    {
        if (currentCar != carData)
        {
            carNameDisplay.SetText(carData.displayName);
            rankDisplay.SetText(carData.ratingBase.ToString());
            currentCar = carData;
        }
    }

    public void SetPlayerCar(PlayerCar playerCar)
    {
            CarData car = CarManager.Instance.GetCar(playerCar.carId);
            carNameDisplay.SetText(car.displayName);
            tierPic.sprite = MenuSprites.Instance.GetTierIcon(car.tier);
            // Shows the player car's own rating, not the catalogue ratingBase that SetCar shows.
            rankDisplay.SetText(playerCar.GetRating().ToString());
            currentCar = car;
    }

    public void SetCurrentPlayerCar()
    {
        PlayerCar car = CarManager.Instance.CurrentPlayerCar;
        if (car != null)
        {
            CarData data = CarManager.Instance.CurrentPlayerCarData;
            carNameDisplay.SetText(data.displayName);
            rankDisplay.SetText(car.GetRating().ToString());
            
            currentCar = data;
        }
        else
        {
            // With no current player car, both text fields are blanked and currentCar is cleared,
            // so the next SetCar with any car refreshes.
            carNameDisplay.SetText(string.Empty);
            rankDisplay.SetText(string.Empty);

            currentCar = null;
        }
    }

    void PressedAction()
    {
        // Opens the garage only outside promotion viewing and when the player owns at least one
        // car.
        if (!GameSessionInfo.isViewingPromotion && CarManager.Instance.GetPlayerCarCount() > 0)
        {
            MenuControl.instance.ShowPane(PaneType.Garage, true);
        }
    }
}
