/*
 * Offers the upgraded-pot boost either as a purchase or through a rewarded video, like the
 * double-crop popup but with its own product id and price index 1. Show registers the buy listener
 * and raises the shared popup flag, and Close removes both before going back.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.Purchasing;
using System.Collections.Generic;

namespace Dordevel.UI
{
	public class IncreaseStartLevelPopup : AbstractPopup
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
			inAppButton.onClick.AddListener(() =>
			{
				purchaser.BuyProductWithId(_define.UpgradedPotInApp);
			});
			boost5MinText.text = Localizator.s(_define.Boost5Min).Replace("<br>", "\n");
			inAppPrice.text = shopInAppController.GetBoostPrice(1);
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
			if (DordevelLocator.getPlugin().IsRewardedVideoLoaded)
			{
				// The analytics event and the reward manager call run for every result of the
				// video, and the popup closes only when the result is true.
				DordevelLocator.getPlugin().ShowRewardedVideoAd(result =>
				{
                    Amplitude.Instance.logEvent(_define.VideoAdsData,
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { _define.VideoAdsType, _define.UpgradedPot }
                    });
                    VideoAdsRewardManager.Instance.IncreaseStartLevelVideoResult(result);

					if (result == true)
					{
						Close();
					}
				});
			}
		}

		public void PermanentBuy()
		{
            SoundController.Instance.PlaySound(_define.ButtonClick);
            // No purchase is made here, only the click sound and Close.
            Close();
        }
	}
}
