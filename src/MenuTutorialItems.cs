/*
 * Holds the menu's tutorial highlight objects and shows only those the current tutorial step calls
 * for. Refresh runs once in Start and again on every TutorialManager step change, and the handler
 * is removed in OnDestroy. Refresh first hides the dealer, map, race, cost and upgrade hints. When
 * the upgrade tutorial is at Explained, the upgrade and map-back hints and the fake emblem show,
 * and the main step is not consulted. Otherwise the main step chooses which of the dealer-back,
 * map and race hints appear, and whether the fake emblem replaces the real emblems.
 */
using UnityEngine;

public class MenuTutorialItems : MonoBehaviour
{
    public static MenuTutorialItems instance;

    public GameObject dealerGoBack;
    public GameObject dealerCarSwitch;
    public GameObject dealerColorSwitch;
    public GameObject dealerBuy;

    public GameObject goMap;
    public GameObject goRace;

    public GameObject emblems;
    public GameObject fakeEmblem;
    public GameObject raceCosts;
    
    public GameObject getMoneyForUpgrades;
    public GameObject goUpgrades;
    public GameObject mapBack;
    
    public GameObject customizeColor;
    public GameObject customizeDecal;
    public GameObject customizeBuy;
    public GameObject customizeLeave;

    public GameObject mechanicBuy;
    public GameObject mechanicLeave;

    public GameObject upgradeBuy;
    public GameObject upgradeEngine;
    public GameObject upgradeChange;
    public GameObject upgradeLeave;

    public bool canChangeCar = true;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Refresh();
        // Called directly first so the objects match the current step before any change event is
        // raised.
        TutorialManager.StepChangedEvent += Refresh;
    }

    public void Refresh()
    {
        goRace.SetActive(false);

        dealerGoBack.SetActive(false);
        dealerCarSwitch.SetActive(false);
        dealerColorSwitch.SetActive(false);
        dealerBuy.SetActive(false);
        
        raceCosts.SetActive(false);
        goMap.SetActive(false);
        getMoneyForUpgrades.SetActive(false);
        goUpgrades.SetActive(false);

        // The upgrade tutorial takes precedence: at Explained, the whole step switch below is
        // skipped.
        bool isUpgrading = TutorialManager.Instance.UpgradeStep == UpgradeTutorialStep.Explained;
        goUpgrades.SetActive(isUpgrading);
        mapBack.SetActive(isUpgrading);

        emblems.SetActive(!isUpgrading);
        fakeEmblem.SetActive(isUpgrading);

        if (!isUpgrading)
        {
            switch (TutorialManager.Instance.Step)
            {
                // These steps show no hints; everything stays as reset above, with the real
                // emblems visible.
                case TutorialStep.ZeroRacesAfterRanking:
                case TutorialStep.OneRaceAfterRanking:
                case TutorialStep.TwoRacesAfterRanking:
                case TutorialStep.InitialOpponentRace:
                case TutorialStep.InitialOpponentRaceLost:
                case TutorialStep.BuyCar:
                case TutorialStep.BuyCarReceivedMoney:
                case TutorialStep.NotStarted:
                case TutorialStep.ChooseName:
                case TutorialStep.Start:
                case TutorialStep.SoloRace:
                    break;
                case TutorialStep.ZoneRace:
                case TutorialStep.ZoneRaceExplained:
                    dealerGoBack.SetActive(true);
                    goMap.SetActive(true);
                    goRace.SetActive(true);
                    emblems.SetActive(false);

                    // Only the zone-race steps also show dealerGoBack. The fake emblem appears
                    // only if the step's enum value is at least MapExplained, while the real
                    // emblems stay hidden either way.
                    if (TutorialManager.Instance.Step >= TutorialStep.MapExplained)
                    {
                        fakeEmblem.SetActive(true);
                    }
                    break;
                case TutorialStep.BossRace:
                case TutorialStep.BossRaceExplained:
                    goMap.SetActive(true);
                    goRace.SetActive(true);
                    emblems.SetActive(false);

                    if (TutorialManager.Instance.Step >= TutorialStep.MapExplained)
                    {
                        fakeEmblem.SetActive(true);
                    }
                    break;
                case TutorialStep.BossRaceWon:
                case TutorialStep.BossRaceLost:
                    break;
                case TutorialStep.ZoneRaceWon:
                case TutorialStep.ZoneRaceLost:
                case TutorialStep.InfluenceRace:
                case TutorialStep.InfluenceRaceExplained:
                    goMap.SetActive(true);
                    goRace.SetActive(true);
                    emblems.SetActive(false);

                    if (TutorialManager.Instance.Step >= TutorialStep.MapExplained)
                    {
                        fakeEmblem.SetActive(true);
                    }
                    break;
                // Mechanic steps point only at the map; the real emblems stay visible and no race
                // hint shows.
                case TutorialStep.VisitMechanic:
                case TutorialStep.VisitMechanicExplained:
                    goMap.SetActive(true);
                    break;
                case TutorialStep.DailyRace:
                case TutorialStep.DailyRaceExplained:
                case TutorialStep.InfluenceRaceWon:
                    goMap.SetActive(true);
                    goRace.SetActive(true);
                    emblems.SetActive(false);

                    if (TutorialManager.Instance.Step >= TutorialStep.MapExplained)
                    {
                        fakeEmblem.SetActive(true);
                    }
                    break;
                case TutorialStep.TutorialFinished:
                    break;
                default:
                    // Any step not listed above throws, with the step's name as the parameter
                    // name.
                    throw new System.ArgumentOutOfRangeException(TutorialManager.Instance.Step.ToString());
            }
        }
    }

    /// <summary>
    /// Used when a race is about to start: shows the race costs, hides the race hint and puts the
    /// real emblems back in place of the fake one. The next Refresh resets this.
    /// </summary>
    public void SetForRaceWillStart()
    {
        raceCosts.SetActive(true);
        goRace.SetActive(false);
        emblems.SetActive(true);
        fakeEmblem.SetActive(false);
    }

    private void OnDestroy()
    {
        // Unsubscribes so the static event no longer calls Refresh on this destroyed object.
        TutorialManager.StepChangedEvent -= Refresh;
    }
}
