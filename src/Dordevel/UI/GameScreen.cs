/*
 * Main game screen whose public methods open the individual popups through ScreenController, most
 * of them with an open sound, a click sound and an analytics event. The double-crop and
 * start-level popups open only while their PlayerPrefs flag reads 0, which is also what GetInt
 * returns for a key that was never set. Back quits the application, and returning to this screen
 * shows it again.
 */
using UnityEngine;

namespace Dordevel.UI
{

    public class GameScreen : AbstractScreen
	{
		public override void Show(object[] args)
		{
			base.Show(args);
		}

		public override void Hide()
		{
			base.Hide();
		}

		public override void Return()
		{
			base.Return();
			// Show is run again with null args after base.Return, so returning to this screen also
			// goes through its Show.
			Show(null);
		}

		public override void OnBackPressed()
		{
			Application.Quit();
		}


		public void ShowSupplyPopup()
		{

            Amplitude.Instance.logEvent(_define.UIData,
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { _define.Warehouse, true }
                });
            ScreenController.Show<SupplyInfoPopup>(null);
            SoundController.Instance.PlaySound(_define.WindowOpen);
            PlaySound();
        }

		public void ShowLevelUpPopup()
		{
			// The game is saved before the level-up popup appears; the coin reward itself is added
			// and saved again in LevelUpPopup.Close.
			ProgressController.Instance.SaveGame();
			ScreenController.Show<LevelUpPopup>(null);
            PlaySound();
        }

		public void ShowDoubleCropInfoPopup()
		{
            if (PlayerPrefs.GetInt(_define.BoostedDoubleCrop) == 0)
            {
                Amplitude.Instance.logEvent(_define.UIData,
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { _define.DoubledFlowers, true }
                    });
                SoundController.Instance.PlaySound(_define.WindowOpen);
                ScreenController.Show<DoubleCropIncomePopup>(null);
                PlaySound();
            }
		}

		public void ShowSettingsPopup()
		{
            SoundController.Instance.PlaySound(_define.WindowOpen);
            ScreenController.Show<SettingsPopup>(null);
            PlaySound();
		}

		public void ShowIncreaseStartLevelInfoPopup()
		{
            if (PlayerPrefs.GetInt(_define.BoostedUpdatedPot) == 0)
            {
                Amplitude.Instance.logEvent(_define.UIData,
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { _define.UpgradedPot, true }
                    });
                SoundController.Instance.PlaySound(_define.WindowOpen);
                ScreenController.Show<IncreaseStartLevelPopup>(null);
                PlaySound();
            }
		}

		public void ShowFlowerInfoPopup(Flower flower)
		{
            SoundController.Instance.PlaySound(_define.WindowOpen);
            // The flower is passed as args[0], which is where FlowerInfoPopup.Show reads it.
            ScreenController.Show<FlowerInfoPopup>(new object[] { flower });
            PlaySound();
        }

        private void PlaySound()
        {
            SoundController.Instance.PlaySound(_define.ButtonClick);
        }
    }
}
