/*
 * Shows cash and premium currency as counters, either animated or set at once from PlayerData.
 * Both refresh paths play a currency sound when either value differs from the previous refresh.
 * Set takes explicit values and skips the sound check.
 */
namespace Menu.PlayerInfo
{
using UnityEngine;

public class FundsDisplay : NamespacedMonoBehaviour
{
    public AnimatedDisplay  cashDisplay;
    public AnimatedDisplay  premiumDisplay;

    private int lastCash;
    private int lastPremium;
    private bool firstUpdate = true; // Do not play the sound when showing the values for the first time

    public void Set( int cash, int premium )
    {
        cashDisplay.SetAnimated( cash );
        premiumDisplay.SetAnimated( premium );
    }

    public void RefreshImmediate()
    {
        PlaySounds();
        cashDisplay.SetImmediate( PlayerData.Cash );
        premiumDisplay.SetImmediate( PlayerData.PremiumCurrency );
    }

    public void Refresh()
    {
        PlaySounds();
        cashDisplay.SetAnimated( PlayerData.Cash );
        premiumDisplay.SetAnimated( PlayerData.PremiumCurrency );
    }
    
    private void PlaySounds()
    {
        if( !firstUpdate )
        {
            int newCash = PlayerData.Cash;
            int newPremium = PlayerData.PremiumCurrency;
            if( newCash != lastCash || newPremium != lastPremium )
            {
                MenuAudio.instance.PlayCurrencyUp();
            }
        }
        // These are recorded on every call, including the first, so the next Refresh or
        // RefreshImmediate compares against them. Set does not update them.
        lastCash = PlayerData.Cash;
        lastPremium = PlayerData.PremiumCurrency;
        firstUpdate = false;
    }
}
}
