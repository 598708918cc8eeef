/*
 * Offers a doubled-crop boost either as a purchase or in exchange for a rewarded video. Show wires
 * the buy button to the purchaser, fills the localized text and the price from the shop
 * controller, and raises the grid's shared isAnyPopupShowed flag. Close undoes the listener and
 * the flag before going back.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.Purchasing;
using System.Collections.Generic;

namespace Dordevel.UI
{
    public class DoubleCropIncomePopup : AbstractPopup
    {
        [SerializeField]
        Button inAppButton;

        [SerializeField]
        Text boost5MinText;

        Purchaser purchaser;

        [SerializeField]
        Text inAppPrice;
        ShopInAppController shopInAppController;

        public override void Show(object[] args)
        {
            shopInAppController = UIViewController.Instance.GetShopController();
            purchaser = GridController.Instance.GetPurchaser();
            // A new listener is added on each Show and Close removes all of them, so showing the
            // popup again doesn't make one tap buy twice.
            inAppButton.onClick.AddListener(() =>
            {
                purchaser.BuyProductWithId(_define.DoubledFlowersInApp);
            });
            boost5MinText.text = Localizator.s(_define.Boost5Min).Replace("<br>", "\n");
            inAppPrice.text = shopInAppController.GetBoostPrice(0);
            GridController.Instance.isAnyPopupShowed = true;
            base.Show(args);
        }

        public override void Hide()
        {
            base.Hide();
        }

        public void Close()
        {
            inAppButton.onClick.RemoveAllListeners();
            GridController.Instance.isAnyPopupShowed = false;
            SoundController.Instance.PlaySound(_define.ButtonClick);
            ScreenController.GoBack();
        }

        public void Video()
        {
            // With no rewarded video loaded only the log line runs. Otherwise the result goes to
            // the reward manager whether or not the video was finished, and the popup closes only
            // on true.
            if (DordevelLocator.getPlugin().IsRewardedVideoLoaded)
            {
                SoundController.Instance.PlaySound(_define.ButtonClick);
                Amplitude.Instance.logEvent(_define.VideoAdsData,
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { _define.VideoAdsType, _define.DoubledFlowers }
                });
			
                DordevelLocator.getPlugin().ShowRewardedVideoAd(result =>
                {
					VideoAdsRewardManager.Instance.DoubleCropVideoResult(result);
					if (result == true)
					{
						Close();
					}
				});
            }

			Debug.Log("video.ads");

		}

		public void PermanentBuy()
		{
            SoundController.Instance.PlaySound(_define.ButtonClick);
            Close();
		}
	}
}
