/// <summary>
/// Game constants and tables: sound names, PlayerPrefs keys, analytics names, in-app ids,
/// Resources paths, Localizator keys and flower type ids.
/// </summary>
public static class _define
{
    #region Sounds

    /// <summary>
    /// Each sound value is the name of an AudioSource child object of the SoundController.
    /// </summary>
    public const string ButtonClick = "button_click";
    public const string CoinReceived = "coin_received";
    public const string CoinReceived_1 = "coin_received_1";
    public const string CoinReceived_2 = "coin_received_2";
    public const string CoinReceived_3 = "coin_received_3";
    public const string CoinSpent = "coin_spent";
    public const string FlowersCut = "flowers_cut";
    public const string FlowersFly = "flowers_fly";
    public const string FlowersMusic = "flowers_music";
    public const string FlowersReady = "flowers_ready";
    public const string FlowersWarehouse = "flowers_warehouse";
    public const string LevelUp = "level_up";
    public const string PopupTimer = "popup_timer";
    public const string PotFailed = "pot_failed";
    public const string PotPurchased = "pot_purchased";
    public const string PotSelected = "pot_selected";
    public const string PotUpgraded = "pot_upgraded";
    public const string ScissorsSelected = "scissors_selected";
    public const string WindowOpen = "window_open";

    public static readonly string[] AllSounds =
    {
        ButtonClick, CoinReceived, CoinReceived_1, CoinReceived_2, CoinReceived_3, CoinSpent,
        FlowersCut, FlowersFly, FlowersMusic, FlowersReady, FlowersWarehouse, LevelUp, PopupTimer,
        PotFailed, PotPurchased, PotSelected, PotUpgraded, ScissorsSelected, WindowOpen
    };

    #endregion

    #region PlayerPrefs keys

    public const string FirstLaunch = "first_launch";
    public const string SuccesfulCut = "succesful_cut";
    public const string OrdersInSessonComplete = "orders_in_session_complete";
    public const string InterstitialAdsOn = "interstitial_ads_on";
    /// <summary>
    /// 1 while a watched video's five-minute boost runs.
    /// </summary>
    public const string BoostedDoubleCrop = "boosted_double_crop";
    public const string BoostedUpdatedPot = "boosted_updated_pot";

    #endregion

    #region In-app ids

    /// <summary>
    /// Also the PlayerPrefs key set to 1 once the product is bought.
    /// </summary>
    public const string DoubledFlowersInApp = "doubled_flowers";
    public const string UpgradedPotInApp = "upgraded_pot";

    #endregion

    #region Analytics

    public const string UIData = "ui_data";
    public const string VideoAdsData = "video_ads_data";
    public const string FlowerUpgradeData = "flower_upgrade_data";
    public const string FloorUpgradeData = "floor_upgrade_data";
    public const string TutorialData = "tutorial_data";

    public const string VideoAdsType = "video_ads_type";
    public const string DoubledFlowers = "doubled_flowers";
    public const string UpgradedPot = "upgraded_pot";
    public const string Warehouse = "warehouse";
    public const string ButtonPlus = "button_plus";
    public const string FlowerID = "flower_id";
    public const string PotLevel = "pot_level";
    public const string PlayerLevel = "player_level";
    public const string FloorPurchase = "floor_purchase";

    public const string tutorialStep1_1 = "tutorial_step_1_1";
    public const string tutorialStep1_2 = "tutorial_step_1_2";
    public const string tutorialStep1_3 = "tutorial_step_1_3";
    public const string tutorialStep2_1 = "tutorial_step_2_1";
    public const string tutorialStep2_2 = "tutorial_step_2_2";
    public const string tutorialStep2_3 = "tutorial_step_2_3";
    public const string tutorialStep3_1 = "tutorial_step_3_1";
    public const string tutorialStep3_2 = "tutorial_step_3_2";
    public const string tutorialStep3_3 = "tutorial_step_3_3";
    public const string tutorialStep4_1 = "tutorial_step_4_1";
    public const string tutorialStep4_2 = "tutorial_step_4_2";
    public const string tutorialStep4_3 = "tutorial_step_4_3";
    public const string tutorialStep4_4 = "tutorial_step_4_4";
    public const string tutorialStep5_1 = "tutorial_step_5_1";
    public const string tutorialStep5_2 = "tutorial_step_5_2";

    #endregion

    #region Resources

    public const string FlowerSpritesFolder = "Sprites/Flowers";
    public const string FlyingLeavesSpriteName = "leaf";
    public const string WarehouseFlowerIconSpriteName = "icon";
    public const string PotsSpritesFolder = "Sprites/Pots";
    public const string OpenTileSpritesFolder = "Sprites/OpenTiles";
    public const string CustomerSpritesFolder = "Sprites/Customers";
    public const string BoosterOffButtonSpriteName = "booster_off";

    #endregion

    #region Scene

    public const string FieldTag = "Field";

    #endregion

    #region Localizator keys

    /// <summary>
    /// A format with {0} for the level.
    /// </summary>
    public const string HudLevel = "hud_level";
    public const string Boost5Min = "boost_5_min";

    #endregion

    #region Flower types

    /// <summary>
    /// Each type is also the name of its sprite folder, its asset and its Localizator key.
    /// </summary>
    public const string Buttercups = "Buttercups";
    public const string Yellowlilies = "Yellowlilies";
    public const string Bluepoppies = "Bluepoppies";
    public const string Bellflowers = "Bellflowers";
    public const string Pinkroses = "Pinkroses";
    public const string Maylilies = "Maylilies";
    public const string Redtulips = "Redtulips";
    public const string Pinkorchids = "Pinkorchids";
    public const string Blueorchids = "Blueorchids";
    public const string Redroses = "Redroses";
    public const string Pinktulips = "Pinktulips";
    public const string Freesias = "Freesias";
    public const string Chamomiles = "Chamomiles";
    public const string Yellowtulips = "Yellowtulips";
    public const string Pinkdahlias = "Pinkdahlias";
    public const string Primroses = "Primroses";
    public const string Daffodils = "Daffodils";
    public const string Bluehyacinths = "Bluehyacinths";
    public const string Purpleasters = "Purpleasters";
    public const string Blueprimroses = "Blueprimroses";
    public const string Purplehyacinths = "Purplehyacinths";
    public const string Blackorchids = "Blackorchids";
    public const string Redasters = "Redasters";
    public const string Peonies = "Peonies";
    public const string Violetirises = "Violetirises";
    public const string Blackcallas = "Blackcallas";
    public const string Pinkfuchsias = "Pinkfuchsias";
    public const string Redcarnations = "Redcarnations";
    public const string Redcallas = "Redcallas";
    public const string Blueirises = "Blueirises";

    #endregion

    #region Tables

    /// <summary>
    /// Total experience at which each level starts: level L spans ExpOnLevel[L - 1] to
    /// ExpOnLevel[L], so the last level is 30, the last to unlock a flower. One experience per
    /// completed order.
    /// </summary>
    public static readonly int[] ExpOnLevel =
    {
        0, 2, 5, 9, 14, 20, 27, 35, 44, 54, 65, 77, 90, 104, 119, 135,
        152, 170, 189, 209, 230, 252, 275, 299, 324, 350, 377, 405, 434, 464, 495
    };

    /// <summary>
    /// Coins granted on reaching a level, indexed by that level.
    /// </summary>
    public static readonly int[] CoinPerLevelReward =
    {
        0, 0, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60, 65, 70, 75,
        80, 85, 90, 95, 100, 105, 110, 115, 120, 125, 130, 135, 140, 145, 150, 155
    };

    /// <summary>
    /// Cell prices, rising with the distance from the centre of the field.
    /// </summary>
    public static readonly int[] Fieldprices = { 10, 20, 40, 70, 110, 160, 220, 300, 400 };

    #endregion
}
