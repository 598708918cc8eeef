/*
 * Two-state settings button whose 0/1 state is stored in PlayerPrefs under the subclass's runtime
 * type name. Each change swaps sprite and text, applies the matching volume and saves immediately.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.UI;

public abstract class ToggleButton : MonoBehaviour
{
	[SerializeField]
	private SettingsPopup settingsPopup;

	[SerializeField] private int defaultState;
	[SerializeField] private int state;
	[SerializeField] private Button button;
	[SerializeField] private Sprite onState;
	[SerializeField] private Sprite offState;
	[SerializeField] private GameObject onText;
	[SerializeField] private GameObject offText;

	private string typeString;

	public virtual void InitializeState()
	{
		// Must run before Toggle, because the saved key and the volume switch both use typeString.
		typeString = this.GetType().ToString();
		
		// With nothing saved yet, the inspector's defaultState is used.
		state = PlayerPrefs.GetInt(typeString, defaultState);
		SetNewState();
	}

	public int CurrState()
	{
		return state;
	}
	
	// Toggles the state to other state and triggers new state-setup.
	public void Toggle()
	{
		state = state == 1 ? 0 : 1;
		SetNewState();
	}
	
	
	private void SetNewState()
	{
		var image = button.GetComponent<Image>();
		bool isEnabled = state == 1;
		
		if (isEnabled)
		{
			image.sprite = onState;
		}
		else
		{
			image.sprite = offState;
		}
		
		onText.SetActive(isEnabled);
		offText.SetActive(!isEnabled);
		
		// Music plays at 0.5 when on and effects at 1. Other subclass names only get visuals and
		// saving.
		switch (typeString)
		{
			case "SoundButton":
				if (isEnabled)
				{
					settingsPopup.GetSoundsController().SetSoundsVolume(1);
				}
				else
				{
					settingsPopup.GetSoundsController().SetSoundsVolume(0);
				}
				break;
			case "MusicButton":
				if (isEnabled)
				{
					settingsPopup.GetSoundsController().SetMusicVolume(0.5f);
				}
				else
				{
					settingsPopup.GetSoundsController().SetMusicVolume(0);
				}
				break;
		}
		
		PlayerPrefs.SetInt(typeString, state);
		PlayerPrefs.Save();
	}
}
