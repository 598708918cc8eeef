/*
 * Announces a new player level, showing the flower that unlocks at it and the coin reward, and
 * grants that reward when closed. Show finds the flower whose OpenLevel equals the current level
 * and reads the reward from CoinPerLevelReward at that same level index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UI
{
	public class LevelUpPopup: AbstractPopup
	{
		[SerializeField]
		Image newFlowerIcon;

		[SerializeField]
		Text descText;

		[SerializeField]
		Text coinAwardAmount;

		[SerializeField]
		Text upperLevelText;

		public override void Show(object[] args)
		{
			var level = ResourceLoader.Player.Level;

			var flower = ResourceLoader.FlowersDB.Where(x => x.OpenLevel == level).FirstOrDefault();
			descText.text = string.Format(Localizator.s("levelup_description").Replace("<br>","\n"), Localizator.s(flower.Type));

			newFlowerIcon.sprite = ResourceLoader.WarehouseIcons[flower.Type];
			// The same CoinPerLevelReward entry is added to the coins in Close, so the shown
			// amount matches what is granted.
			coinAwardAmount.text = "+" + _define.CoinPerLevelReward[level];
			upperLevelText.text =  Localizator.s("level_shortcut") + level.ToString();

			GridController.Instance.isAnyPopupShowed = true;
			base.Show(args);
		}

		public override void Hide()
		{
			base.Hide();
		}


		public void Close()
		{
			GridController.Instance.isAnyPopupShowed = false;
			ResourceLoader.Player.Coins += _define.CoinPerLevelReward[ResourceLoader.Player.Level];
			// Saved after the coin award is added, so the reward is in this save.
			ProgressController.Instance.SaveGame();
			UIViewController.Instance.UpdateCoinsNum();
			// Interstitial ads are switched on only when closing the level 4 popup.
			if(ResourceLoader.Player.Level == 4)
				GridController.Instance.CallInterstitialAdsOn();
			ScreenController.GoBack();
			// Tutorial step 5.1 starts only while progress is at or before that step.
			if (TutorialController.Instance.GetTutorProgressEnum() <= TutorialProgressState.tutorialStep5_1)
				TutorialController.Instance.StartStep_5_1();
		}
	}
}
