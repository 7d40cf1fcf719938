/*
 * Shows fuel as a bar, a count and a low-fuel mark, or only an infinity picture when InfoBar finds
 * fuel unlimited. AnimateForFuelLoss refreshes PlayerData, plays a sound and any particles.
 * PressedAction opens the fuel mechanic pane only for a car owner who isn't viewing a promotion
 * and lacks unlimited fuel.
 */
namespace Menu.PlayerInfo
{
using UnityEngine;

public class FuelDisplay : NamespacedMonoBehaviour
{
    public ColoredBar       bar;
    public SpritableTextMeshPro countDisplay;
    public GameObject       noFuelMark;
    public GameObject       infinityPic;
    public Transform        bg;
    public Transform        main;
    public Color                    noninfColor;
    public Color                    infColor;
    public ParticleSystem particles;

    public void SetUnlimited()
    {
        countDisplay.gameObject.SetActive( false );
        infinityPic.SetActive( true );
        noFuelMark.SetActive( false );
    }

    public void SetFuel( int currentFuel, int maxFuel )
    {
        if( bar != null )
        {
            // Below 3, the fill goes through the three-value Set with two leading zeros, so 2 of
            // 10 gives Set(0, 0, 0.2). The cast makes this float division, so a maxFuel of 0
            // yields infinity or NaN, not an exception.
            if( currentFuel < 3 )
            {
                bar.Set( 0, 0, (float)currentFuel / maxFuel );
            }
            else
            {
                bar.Set( (float)currentFuel / maxFuel );
            }
        }
        countDisplay.SetText( currentFuel.ToString( "" ) );
        countDisplay.gameObject.SetActive( true );
        infinityPic.SetActive( false );
        // At exactly 3 the mark is shown, although the bar already uses the one-value form.
        noFuelMark.SetActive( currentFuel <= 3 );
    }

    public void AnimateForFuelLoss()
    {
        AnimationRefreshVal();
    }

    private void AnimationRefreshVal()
    {
        PlayerData.Refresh();
        MenuAudio.instance.PlayGratification();
        if( particles )
        {
            particles.Play();
        }
    }

    private void PressedAction()
    {
        if( CarManager.Instance.GetPlayerCarCount() > 0 && !GameSessionInfo.isViewingPromotion && !PlayerData.UnlimitedFuel )
        {
            MenuControl.instance.ShowMechanic(MechanicPane.Mode.Fuel);
        }
    }
}
}
