/*
 * Settings popup that resets each toggle button to its current state on Show and keeps the grid's
 * sound controller, handed out by GetSoundsController. Closing clears the shared popup flag and
 * calls for an interstitial ad before going back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UI
{
	public class SettingsPopup : AbstractPopup
	{

		SoundController soundsController;


		[SerializeField]
		ToggleButton[] buttons;

		public override void Show(object[] args)
		{
			GridController.Instance.isAnyPopupShowed = true;
			soundsController = GridController.Instance.GetSoundController();
			foreach (var button in buttons)
			{
				button.InitializeState();
			}

			base.Show(args);
		}

		public void MoreGames()
		{
			Application.OpenURL("market://search?q=pub:ExamplePublisher");
		}

		public SoundController GetSoundsController()
		{
			return soundsController;
		}

		public override void Hide()
		{
			base.Hide();
		}

		public void Close()
		{
			GridController.Instance.isAnyPopupShowed = false;
			GridController.Instance.CallInterstitialAds();
			ScreenController.GoBack();
		}
	}
}
