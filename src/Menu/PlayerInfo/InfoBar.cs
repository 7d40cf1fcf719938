/*
 * Menu top bar that groups the car, funds, level and fuel displays and redraws them from
 * PlayerData. Awake draws everything at once, publishes this bar as instance and subscribes
 * Refresh to PlayerData.ChangedEvent; OnDestroy removes that subscription. Later changes redraw
 * with animation and leave the car display alone. BackAction throttles back navigation through
 * canBack, which a coroutine sets again after half a second.
 */
namespace Menu.PlayerInfo
{
using UnityEngine;
using System.Collections;

public class InfoBar : NamespacedMonoBehaviour
{
    public static InfoBar instance;
    public CarInfoDisplay  carDisplay;
    public FundsDisplay    fundsDisplay;
    public LevelDisplay    levelDisplay;
    public FuelDisplay     fuelDisplay;
    public GameObject backButton;
    public bool canBack = true;

    void Awake()
    {
        Init();
        PlayerData.ChangedEvent += Refresh;
    }
    void OnEnable()
    {
        canBack = true;
    }

    void OnDisable()
    {
        canBack = true;
    }

    void Refresh()
    {
        canBack = true;
        fundsDisplay.Refresh();
        levelDisplay.SetLevel( PlayerData.Level, PlayerData.LevelProgress );
        if( PlayerData.UnlimitedFuel )
        {
            fuelDisplay.SetUnlimited();
        }
        else
        {
            fuelDisplay.SetFuel( PlayerData.Fuel, PlayerData.MaxFuel );
        }
    }

    void RefreshImmediate()
    {
        canBack = true;
        // Only the immediate path resets the car display to the player's current car, so a car set
        // through SetCar survives an ordinary Refresh.
        carDisplay.SetCurrentPlayerCar();
        fundsDisplay.RefreshImmediate();
        levelDisplay.SetLevelImmediate(  PlayerData.Level, PlayerData.LevelProgress );
        if( PlayerData.UnlimitedFuel )
        {
            fuelDisplay.SetUnlimited();
        }
        else
        {
            fuelDisplay.SetFuel( PlayerData.Fuel, PlayerData.MaxFuel );
        }
    }

    public void Init()
    {
        RefreshImmediate();
        instance = this;
    }

    public void Toggle(bool enable)
    {
        Toggle(enable, true);
    }

    public void Toggle(bool enable, bool animated)
    {
        if(enable)
        {
            gameObject.SetActive( true );
        }
        else
        {
            gameObject.SetActive( false );
        }
    }

    public void ToggleBackButton  ( bool enable )
    {
        backButton.SetActive(enable);
    }

    public void SetBackButtonActionName( string name )
    {
        backButton.GetComponent<MenuButton>().actionName = name;
    }

    public void SetCar( CarData car )
    {
        carDisplay.SetCar( car );
    }
    public void ResetCar()
    {
        carDisplay.SetCurrentPlayerCar();
    }

    IEnumerator WaitForCanBack()
    {
        yield return new WaitForSeconds(0.5f);
        canBack = true;
    }

    void BackAction()
    {
        if (canBack)
        {
            // canBack stays false for the 0.5 s wait, so repeated presses in that window make only
            // one GoBack call. Refresh, OnEnable and OnDisable can set it back earlier.
            canBack = false;
            MenuControl.instance.GoBack();
            StartCoroutine( "WaitForCanBack" );
        }
    }

    void ShopAction()
    {
        MenuControl.instance.ShowShop();
    }

    void OnDestroy()
    {
        // The event is static, so without this it would keep calling Refresh on this destroyed
        // bar.
        PlayerData.ChangedEvent -= Refresh;
    }
}
}
