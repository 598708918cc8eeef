/*
 * Shows one flower's stats and harvest countdown, and lets a rewarded video fill the flower at
 * once. Show takes the Flower from args[0] and reads per-level tables at index level - 1. It then
 * shows either the harvest button for a paused timer, or the award button with a coroutine that
 * refreshes the countdown and count every 0.2 s. Video stops that coroutine, pauses the timer and
 * tweens the countdown to zero and the count to its maximum while the exit buttons are locked.
 * Close stops all coroutines and clears the shared popup flag before going back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UI
{
	public class FlowerInfoPopup : AbstractPopup
	{
		[SerializeField]
		Button backBlackButton;

		[SerializeField]
		Button closeButton;

		[SerializeField]
		Button awardButton;

		[SerializeField]
		Button harvestButton;

		[SerializeField]
		Text currAmountText;

		[SerializeField]
		FlowerDrawer flowerDrawer;

		[SerializeField]
		Text titleText;

		[SerializeField]
		Text levelText;

		[SerializeField]
		Text maxFlowerCountText;

		[SerializeField]
		Text oneFlowerTimeCountText;

		[SerializeField]
		Text harvestTimeCountText;

		[SerializeField]
		GameObject templateContainer;

		Flower flower;

		public override void Show(object[] args)
		{
			GridController.Instance.isAnyPopupShowed = true;
			GetComponent<Canvas>().worldCamera = Camera.main;

			flower = (Flower)args[0];

			var flowerType = flower.GetSO().Type;
			var level = flower.GetSO().Level;
			// Levels start at 1, so level 1 reads element 0 of the MaximumIncome and IncomeTime
			// tables.
			var flowerMaximumIncome = flower.GetSO().MaximumIncome[level - 1];
			var flowerIncomeTime = flower.GetSO().IncomeTime[level - 1];

			titleText.text = Localizator.s(flowerType) + ":\n" + Localizator.s("potinfo_level" + level);
			levelText.text = Localizator.s("potinfo_level") + " " + level.ToString();
			flowerDrawer.DrawStage(flowerType, level);
			maxFlowerCountText.text = flowerMaximumIncome.ToString();

			oneFlowerTimeCountText.text = flowerIncomeTime.ToString();

			currAmountText.text = flower.GetCount().ToString() + "/" + flowerMaximumIncome;

			base.Show(args);

			// With the timer paused the harvest button is offered and the countdown is fixed at
			// 00:00 instead of running.
			if (flower.GetTimer().IsPaused())
			{
				awardButton.gameObject.SetActive(false);
				harvestButton.gameObject.SetActive(true);
				harvestTimeCountText.text = string.Format("{0:D2}:{1:D2} " + Localizator.s("flower_sec"), 0, 0);
			}

			else
			{
				awardButton.gameObject.SetActive(true);
				harvestButton.gameObject.SetActive(false);
				StartCoroutine(UpdateState(flower));
			}
		}

		IEnumerator UpdateState(Flower flower)
		{
			while (true)
			{
				var left = flower.GetTimer().RemainingTime();
				// Whole seconds rounded up, e.g. 59.3 s left shows 01:00 and 0 s shows 00:00.
				int min = Mathf.CeilToInt(left) / 60;
				int sec = Mathf.CeilToInt(left) % 60;

				harvestTimeCountText.text = string.Format("{0:D2}:{1:D2} " + Localizator.s("flower_sec"), min, sec);
				currAmountText.text = flower.GetCount().ToString() + "/" + flower.GetSO().MaximumIncome[flower.GetSO().Level - 1];
				yield return new WaitForSeconds(0.2f);
			}
		}

		public override void Hide()
		{
			base.Hide();
		}

		public void Close()
		{
			flowerDrawer.NullContent();
			StopAllCoroutines();
			GridController.Instance.isAnyPopupShowed = false;
			ScreenController.GoBack();
		}

		public void Video()
		{
			if (DordevelLocator.getPlugin().IsRewardedVideoLoaded)
			{
				DordevelLocator.getPlugin().ShowRewardedVideoAd(result =>
				{
					if (result)
					{
						var currCount = flower.GetTimer().RemainingTime();
						backBlackButton.enabled = false;
						closeButton.enabled = false;
						awardButton.gameObject.SetActive(false);
						harvestButton.gameObject.SetActive(true);
						harvestButton.enabled = false;
						var maxCount = flower.GetSO().MaximumIncome[flower.GetSO().Level - 1];
						var defaultTime = flower.GetSO().IncomeTime[flower.GetSO().Level - 1];
						// Tween length scales with the share of time left: 30 s left of a 60 s
						// income time gives 30 / 60 * 2 = 1 s.
						var time = currCount / defaultTime * 2;

						// The UpdateState coroutine is stopped so it doesn't overwrite the texts
						// the tweens now drive.
						StopAllCoroutines();
						flower.LaunchAnimFromBoost();
						flower.GetTimer().SetPaused(true);

						awardButton.gameObject.SetActive(false);
						harvestButton.gameObject.SetActive(true);

						LeanTween.value(gameObject, CountDownCallBack, currCount, 0f, time);
						LeanTween.value(gameObject, IncrementCropCountCallBack, flower.GetCount(), maxCount, time)
						.setOnComplete(() =>
						{
							// When the count tween ends, the exit and harvest buttons work again
							// and the flower's count is set to the exact maximum, since the tween
							// only passed floats to the label.
							harvestButton.enabled = true;
							backBlackButton.enabled = true;
							closeButton.enabled = true;
							flower.SetCurrCount(flower.GetSO().MaximumIncome[flower.GetSO().Level - 1]);
						});
					}
				});
			}
			Debug.Log("video.ads");
			SoundController.Instance.PlaySound(_define.PopupTimer);
		}

		public void HarvestFromButton()
		{
			// Harvests through the first cell the flower stands on.
			GridController.Instance.HarvestCrops(flower.StandedCells[0], flower);
			Close();
		}

		void IncrementCropCountCallBack(float val)
		{
			currAmountText.text = (int)val + "/" + flower.GetSO().MaximumIncome[flower.GetSO().Level - 1];
		}

		void CountDownCallBack(float val)
		{
			// Truncates rather than rounding up as UpdateState does, e.g. 59.7 shows 00:59.
			var intval = (int)val;
			var min = intval / 60;
			var sec = intval % 60;
			harvestTimeCountText.text = string.Format("{0:D2}:{1:D2}", min, sec);
		}


		public void Delete()
		{
			Debug.Log("delete");
		}
	}
}
