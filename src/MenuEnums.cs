// Menu enums. CurrencyType: a value of zero is cash (PriceButton, PopupManager compare with 0).
public enum CurrencyType {
    Cash = 0,
    Premium = 1
}

// Order matters: arrays and saves are indexed by it (CarData.upgradeGroupsRaw, MenuSprites, PlayerCar).
public enum UpgradeType {
    Engine,
    Turbo,
    Intake,
    Nitro,
    Body,
    Tires,
    Gearbox
}

public enum PaneType {
    Main,
    CarShop,
    Options,
    Profile,
    Garage,
    Map,
    Mechanic,
    Shop,
    Upgrades,
    Customize,
    Results,
    Daily,
    BossCar,
    SocialRewards
}

public enum PopupType {
    Normal,
    Character,
    CharacterBig,
    Custom
}

public enum ScreenRatio {
    RatioUnset,
    Ratio43,
    Ratio32,
    Ratio1610,
    Ratio169
}
