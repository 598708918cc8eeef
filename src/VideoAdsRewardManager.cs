using System.Collections;
using UnityEngine;

/// <summary>
/// Grants the boosts of watched rewarded videos: the boost's PlayerPrefs flag is 1 for five
/// minutes of game time, then 0 again.
/// </summary>
public class VideoAdsRewardManager : MonoBehaviour
{
    private static VideoAdsRewardManager _instance;
    public static VideoAdsRewardManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<VideoAdsRewardManager>();
            }
            return _instance;
        }
    }

    private const float boostTime = 300f;

    /// <summary>
    /// A boost does not outlive the session, so both flags start at 0.
    /// </summary>
    private void Awake()
    {
        PlayerPrefs.SetInt(_define.BoostedDoubleCrop, 0);
        PlayerPrefs.SetInt(_define.BoostedUpdatedPot, 0);
    }

    public void DoubleCropVideoResult(bool result)
    {
        if (result)
        {
            StartCoroutine(Boost(_define.BoostedDoubleCrop));
        }
    }

    public void IncreaseStartLevelVideoResult(bool result)
    {
        if (result)
        {
            StartCoroutine(Boost(_define.BoostedUpdatedPot));
        }
    }

    private IEnumerator Boost(string key)
    {
        PlayerPrefs.SetInt(key, 1);
        yield return new WaitForSeconds(boostTime);
        PlayerPrefs.SetInt(key, 0);
    }
}
