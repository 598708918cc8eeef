/*
 * Keeps the game HUD in step with player data: the coin count, the level bar and label, the
 * booster buttons and the settings button, plus a shared grow-and-shrink animation for common
 * buttons. Init resets the animation marker, draws the coins and level, and sets up both booster
 * highlighters. UpdatePlayerLevelProgress also applies level-ups, so a call after Exp grows may
 * raise Level several times. TutorialController uses ClosePopupsForTutor and
 * SetCommonButtonsVisivility, and other objects reach this class through the lazily found
 * Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Dordevel;
using Dordevel.UI;

public class UIViewController : MonoBehaviour
{
    #region Fields

    [SerializeField] private BoosterButtonHightlighter doubleBosst;
    [SerializeField] private BoosterButtonHightlighter upgradeBoost;
    [SerializeField] private ShopInAppController shopController;
    [SerializeField] private GameObject settingsButton;
    [SerializeField] private GameObject boostDoubleButton;
    [SerializeField] private GameObject upgradedPotbutton;
    [SerializeField] private GameScreen gameScreen;
    [SerializeField] private GameObject supplyButton;
    [SerializeField] private Text coinsNum;
    [SerializeField] private Image levelProgress;
    [SerializeField] private Text levelNum;
    private List<Cell> darkenedCells;
    /// <summary>
    /// Holds the pressed button's scale from before it grew; Vector3.zero means no press is
    /// pending.
    /// </summary>
    private Vector3 currentlyAnimatedButtonDefaultScale;

    private static UIViewController _instance;

    #endregion


    #region Init

    public void Init()
    {
        currentlyAnimatedButtonDefaultScale = Vector3.zero;
        UpdateCoinsNum();
        UpdatePlayerLevelProgress();
        doubleBosst.Init();
        upgradeBoost.Init();
    }

    public ShopInAppController GetShopController()
    {
        return shopController;
    }

    #endregion

    #region BoosterButtons

    /// <summary>
    /// Any string other than the two in-app ids is ignored.
    /// </summary>
    public void HideBoostButton(string boost)
    {
        if (_define.DoubledFlowersInApp == boost)
        {
            boostDoubleButton.SetActive(false);
        }
        else if (_define.UpgradedPotInApp == boost)
        {
            upgradedPotbutton.SetActive(false);
        }
    }

    #endregion

    #region CommonButtonsAnimator

    /// <summary>
    /// Records the button's current scale, then grows it to 1.25 times that in 0.25 s. For example,
    /// a scale of 1 grows to 1.25.
    /// </summary>
    public void CommonButtonAnimIn(Button button)
    {
        currentlyAnimatedButtonDefaultScale = button.gameObject.transform.localScale;
        LeanTween.scale(button.gameObject, currentlyAnimatedButtonDefaultScale * 1.25f, 0.25f);
    }

    public void CommonButtonAnimOut(Button button)
    {
        // With no recorded scale, there is nothing to restore. Otherwise, a running grow tween is
        // cancelled first so the shrink back to the stored scale does not compete with it.
        if (currentlyAnimatedButtonDefaultScale != Vector3.zero)
        {
            if (LeanTween.isTweening(button.gameObject))LeanTween.cancel(button.gameObject);
            LeanTween.scale(button.gameObject, currentlyAnimatedButtonDefaultScale, 0.25f);
        }
        currentlyAnimatedButtonDefaultScale = Vector3.zero;
    }

    /// <summary>
    /// Each booster button changes only while its own in-app pref is not 1. The settings
    /// button always follows b.
    /// </summary>
    public void SetCommonButtonsVisivility(bool b)
    {
        if (PlayerPrefs.GetInt(_define.UpgradedPotInApp, 0) != 1)
        {
            upgradedPotbutton.SetActive(b);
        }
        
        settingsButton.SetActive(b);
        if (PlayerPrefs.GetInt(_define.DoubledFlowersInApp, 0) != 1)
        {
            boostDoubleButton.SetActive(b);
        }
    }


    public Vector3 GetSupplyButtonPosition()
    {
        return supplyButton.transform.position;
    }


    #endregion


    #region PlayerInfo

    public void UpdateCoinsNum()
    {
        coinsNum.text = ResourceLoader.Player.Coins.ToString();
    }
    

    public void UpdateShopView()
    {
        GetComponent<ShopController>().UpdatePriceState();
    }

    public void UpdatePlayerLevelProgress()
    {
        // ExpOnLevel holds the cumulative Exp needed for each level, so Level must be at least 1.
        // For example, with thresholds {0, 100, 250}, Level 1 and Exp 175, the fraction is
        // 175/100, which triggers a level-up. The next call computes (175-100)/(250-100) = 0.5 for
        // the bar.
        int playerMaxLevelExp = _define.ExpOnLevel[ResourceLoader.Player.Level] - _define.ExpOnLevel[ResourceLoader.Player.Level - 1];
        int playerCurrentLevelExp = ResourceLoader.Player.Exp - _define.ExpOnLevel[ResourceLoader.Player.Level - 1];
        float levelScale = (float)playerCurrentLevelExp / playerMaxLevelExp;

        // Recursion applies one level-up per call, each with its own sound and popup, until Exp
        // falls below the next threshold or the last level in ExpOnLevel is reached.
        if (levelScale >= 1 && ResourceLoader.Player.Level < _define.ExpOnLevel.Length - 1)
        {
            ResourceLoader.Player.Level++;
            SoundController.Instance.PlaySound(_define.LevelUp);
            gameScreen.ShowLevelUpPopup();
            GetComponent<ShopController>().UpdateShopState();

            UpdatePlayerLevelProgress();
        }
        else
        {
            levelProgress.fillAmount = levelScale;
            levelNum.text = string.Format(
                    Localizator.s(_define.HudLevel, SystemLanguage.Unknown),
                    ResourceLoader.Player.Level);
        }
    }


    public void ShowFlowerInfoWindow(Flower flower)
    {
        gameScreen.ShowFlowerInfoPopup(flower);
    }
    #endregion


    public void ClosePopupsForTutor()
    {
        // Only the supply info popup is closed, and only while GridController reports that a popup
        // is shown.
        if (GridController.Instance.isAnyPopupShowed)
        {
            SupplyInfoPopup supplyInfoPopup = FindObjectOfType<SupplyInfoPopup>();
            if(supplyInfoPopup != null)supplyInfoPopup.Close();
        }
    }

    /// <summary>
    /// On first access, finds the first UIViewController in the scene and caches it; a null result
    /// is searched for again on the next access.
    /// </summary>
    public static UIViewController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIViewController>();
            }

            return _instance;
        }
    }
}
