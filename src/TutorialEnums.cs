// Tutorial enums. Saved as numbers (TutorialManager.Save) and the main steps are compared with < and >,
// so the steps are declared in tutorial order.
public enum TutorialStep {
    NotStarted,
    ChooseName,
    Start,
    SoloRace,
    InitialOpponentRace,
    InitialOpponentRaceLost,
    BuyCar,
    BuyCarReceivedMoney,
    MapExplained,
    ZoneRace,
    ZoneRaceExplained,
    ZoneRaceWon,
    ZoneRaceLost,
    InfluenceRace,
    InfluenceRaceExplained,
    InfluenceRaceWon,
    BossRace,
    BossRaceExplained,
    BossRaceWon,
    BossRaceLost,
    ZeroRacesAfterRanking,
    OneRaceAfterRanking,
    TwoRacesAfterRanking,
    VisitMechanic,
    VisitMechanicExplained,
    DailyRace,
    DailyRaceExplained,
    TutorialFinished
}

public enum TutorialEvent {
    NameChosen,
    SoloRaceFinished,
    FirstRaceFinishedLoss,
    FirstRaceFinishedWin,
    CarBought,
    ZoneRaceWon,
    ZoneRaceLost,
    BossRaceWon,
    BossRaceLost,
    InfluenceRaceWon,
    InfluenceRaceLost,
    InfluenceRaceCongratulated,
    MechanicVisited,
    DailyRaceFinished,
    NitroBought,
    NitroUsed,
    FreeMechanicUsed,
    CustomizeColorChanged,
    CustomizeDecalChanged,
    CustomizeDecalBought,
    CustomizeLeft,
    LostARace,
    UpgradesEntered,
    UpgradeChanged,
    UpgradeBought,
    FinishedRaceAfterRanking
}

// NotStarted is the default (0); NotStartedCompat is the value older saves used for it.
public enum UpgradeTutorialStep {
    NotStarted,
    NotStartedCompat,
    Started,
    Explained,
    Changed,
    Upgraded,
    Finished
}

// MechanicPane treats 1..39 as the steps the free use completes, and 40 or more as finished.
public enum MechanicTutorialStep {
    NotStarted = 0,
    Started = 10,
    Explained = 20,
    Finished = 40
}

public enum CustomizeTutorialStep {
    NotStarted,
    Started,
    ChangedColor,
    ChangedDecal,
    Finished
}

public enum NitroTutorialStep {
    NotStarted,
    Started,
    Asked,
    Bought,
    Finished
}
