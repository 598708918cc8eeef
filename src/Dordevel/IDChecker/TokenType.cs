/*
 * Defines a plain enum naming the kinds of token; it holds no behaviour of its own.
 */
namespace Dordevel.IDChecker
{
    public enum TokenType
    {
        /// <summary>
        /// No member has an explicit value, so each is numbered from 0 in declaration order;
        /// inserting or reordering members shifts the number of every later one.
        /// </summary>
        Amplitude,
        AdMob_Banner,
        AdMob_Interstitial,
        AdMob_Rewarded,
        Unity,
        Dordevel_Token,
        Adcolony_app_id,
        Adcolony_interstitial,
        Adcolony_rewarded,
        Vungle_app_id,
        Vungle_interstitial,
        Vungle_rewarded,
        Facebook_banner,
        Facebook_interstitial,
        Chartboost_app_id,
        Chartboost_app_secret,
        App_version,
        Queue_interstitial,
        Queue_banner,
        Queue_rewarded,
        Tapjoy_app_id,
        Tapjoy_rewarded_id,
    }
}
