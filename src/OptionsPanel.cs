using UnityEngine;
using System.Collections.Generic;

// The options panel: reads the saved options, shows them, and stores and applies a changed one.
[System.Serializable]
public class OptionsPanel : MonoBehaviour {
	[HideInInspector]
	public List<AudioSourceControl> audioControllers = new List<AudioSourceControl>();
	[HideInInspector]
	public SimpleSmoothMouseLook cameraLook;

	public UILabel musicLabel;
	public UILabel effectsLabel;
	public UILabel fullscreenLabel;
	public UILabel crouchLabel;
	public UILabel flashyLabel;

	[HideInInspector]
	public int musicVolume, effectsVolume, fullscreen, crouchToggle, flashyEffects;

	public virtual void GetOptionPrefs() {
		musicVolume = PlayerPrefs.GetInt("MusicVolume", 10);
		effectsVolume = PlayerPrefs.GetInt("EffectsVolume", 10);
		fullscreen = PlayerPrefs.GetInt("Fullscreen", Screen.fullScreen ? 1 : 0);
		crouchToggle = PlayerPrefs.GetInt("CrouchToggle", 0);
		flashyEffects = PlayerPrefs.GetInt("FlashyEffects", 0);
	}

	public virtual void UpdateLabels() {
		if(musicLabel != null) musicLabel.text = musicVolume.ToString();
		if(effectsLabel != null) effectsLabel.text = effectsVolume.ToString();
		if(fullscreenLabel != null) fullscreenLabel.text = OnOff(fullscreen);
		if(crouchLabel != null) crouchLabel.text = OnOff(crouchToggle);
		if(flashyLabel != null) flashyLabel.text = OnOff(flashyEffects);
	}

	string OnOff(int v) {
		return Localization.Get(v == 1 ? "On" : "Off");
	}

	public virtual void Show() {
		GetOptionPrefs();
		UpdateLabels();
	}
}
