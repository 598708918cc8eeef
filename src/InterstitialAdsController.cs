using UnityEngine;

/// <summary>
/// Shows interstitial ads once they are switched on. The switch is kept in PlayerPrefs, so it
/// lasts across launches; it is off until AdsOn is called.
/// </summary>
public class InterstitialAdsController : MonoBehaviour
{
    public void AdsOn()
    {
        PlayerPrefs.SetInt(_define.InterstitialAdsOn, 1);
        PlayerPrefs.Save();
    }

    public void AdsOff()
    {
        PlayerPrefs.SetInt(_define.InterstitialAdsOn, 0);
        PlayerPrefs.Save();
    }

    public void ShowInterstitialAds()
    {
        if (PlayerPrefs.GetInt(_define.InterstitialAdsOn, 0) == 1)
        {
            Dordevel.DordevelLocator.getPlugin().ShowInterstitialAd();
        }
    }
}
