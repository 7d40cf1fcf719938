/*
 * Runs the in-race pause menu as five groups that ShowGroup keeps mutually exclusive: the main
 * menu, a fuel group, and confirmations for restart, shop and a missing video. A restart first
 * checks fuel. Without enough, the fuel group offers a premium refill, a tank extension or a
 * rewarded video. A refill or an extension leads to the restart confirmation, and a dismissed
 * video reruns the fuel check. The handlers for the tank extension and video events are added in
 * Start and removed in OnDestroy.
 */
using UnityEngine;

public class RacePauseWindow : MonoBehaviour
{
    public RaceUI control;

    public GameObject mainGroup;
    public Transform quitButton;
    public Transform restartButton;
    public Transform resumeButton;
    
    [Space(10)]
    public GameObject fuelGroup;

    public GameObject extendButton, freeFuelbutton;

    public GameObject confirmShopGroup;
    public GameObject confirmRestartGroup;
    public GameObject noVidGroup;

    bool tankLayoutApplied;

    void Start()
    {
        PlayerData.FuelTankExtendedEvent += FuelTankExtended;
        AdManagerExample.RewardedVideoDismissedEvent += VidAdFinished;
    }

    void OnEnable()
    {
        // Refresh runs on every enable, so the tank extension layout is applied whenever the menu
        // is shown.
        Refresh();
    }

    void OnDestroy()
    {
        PlayerData.FuelTankExtendedEvent -= FuelTankExtended;
        AdManagerExample.RewardedVideoDismissedEvent -= VidAdFinished;
    }

    void Refresh()
    {
        // The first call with the extension owned moves the buttons to two thirds of their X;
        // later refreshes leave them where they are.
        if (PlayerData.FuelTankExtension)
        {
            extendButton.SetActive(false);
            if (!tankLayoutApplied)
            {
                tankLayoutApplied = true;
                freeFuelbutton.transform.SetLocalPositionX(freeFuelbutton.transform.localPosition.x / 3 * 2);
                fuelGroup.transform.SetLocalPositionX(fuelGroup.transform.localPosition.x / 3 * 2);
            }
        }
    }
    
    public void SetForDaily()
    {
        restartButton.gameObject.SetActive(false);
        // Unlike Refresh, this has no guard, so every call scales the X positions by 2/3 again.
        quitButton.SetLocalPositionX(quitButton.localPosition.x / 3 * 2);
        resumeButton.SetLocalPositionX(resumeButton.localPosition.x / 3 * 2);
    }

    //return true if can close right now
    public bool TryClose()
    {
        // Backs out one level per call, checked in this order. Any other state, including the
        // no-video group, hides the whole window.
        if (confirmRestartGroup.activeSelf)
        {
            ShowGroup(mainGroup);
            return false;
        }

        if (confirmShopGroup.activeSelf)
        {
            ShowGroup(fuelGroup);
            return false;
        }

        if (fuelGroup.activeSelf)
        {
            ShowGroup(mainGroup);
            return false;
        }

        SetActive(false);
        return true;

    }

    public void ShowGroup(GameObject group)
    {
        // Passing an object that is none of the five hides them all.
        mainGroup.SetActive(group == mainGroup);
        fuelGroup.SetActive(group == fuelGroup);
        confirmShopGroup.SetActive(group == confirmShopGroup);
        confirmRestartGroup.SetActive(group == confirmRestartGroup);
        noVidGroup.SetActive(group == noVidGroup);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    #region buttons

    void VidAdFinished()
    {
        // If fuel now covers the restart cost, this goes to the restart confirmation; otherwise it
        // shows the fuel group again.
        RestartAction();
    }

    void FuelTankExtended()
    {
        Refresh();
        ShowGroup(confirmRestartGroup);
    }

    void RestartAction()
    {
        if (Race.current.raceData.fuelCost <= PlayerData.Fuel)
        {
            ShowGroup(confirmRestartGroup);
        }
        else
        {
            ShowGroup(fuelGroup);
            var vidReady = AdManagerExample.IsVideoAdReady();
            // The free refill is offered only when a restart costs exactly 1 fuel and a video is
            // ready.
            freeFuelbutton.SetActive(Race.current.raceData.fuelCost == 1 && vidReady);
        }
    }

    void QuitAction()
    {
        control.QuitAction();
    }

    void ResumeAction()
    {
        control.ResumeAction();
    }

    void CancelShopAction()
    {
        ShowGroup(fuelGroup);
    }

    void ConfirmShopAction()
    {
        control.QuitToShop();
    }

    void CancelRestartAction()
    {
        ShowGroup(mainGroup);
    }

    void ConfirmRestartAction()
    {
        control.Restart();
    }

    void CloseNoVideo()
    {
        ShowGroup(fuelGroup);
    }

    void ExtendAction()
    {
        StoreManager.PurchaseItem("ext_fuel");
    }

    void CloseAction()
    {
        TryClose();
    }

    void FreeFuelAction()
    {
        if (AdManagerExample.IsVideoAdReady())
        {
            AdManagerExample.ShowRewardedVideo();
        }
        else
        {
            ShowGroup(noVidGroup);
        }
    }

    void RefillAction()
    {
        // A successful premium spend is counted for analytics before the fuel is filled. If the
        // spend fails, the shop confirmation is shown instead.
        if (PlayerData.TrySpendingPremium(GameData.instance.mechanic.fullRefillCost))
        {
            AdditionalAnalyticsData.TotalRefillsBought++;
            Analytics.ReportEvent("premium_fuel", new System.Collections.Generic.Dictionary<string, object> { { "refills_total", AdditionalAnalyticsData.TotalRefillsBought } });
            
            PlayerData.RefillFuel();
            ShowGroup(confirmRestartGroup);
        }
        else
        {
            ShowGroup(confirmShopGroup);
        }
    }
    #endregion
}
