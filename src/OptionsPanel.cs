/*
 * Reads the options from PlayerPrefs with defaults, shows them on labels, and writes one option
 * per button click. Every change goes through Save. Save writes the key, rereads every option,
 * sends both volumes to each audio controller and refreshes the labels, so the fields always match
 * the stored values. Show should run before the first click, because the step and toggle methods
 * start from the fields it fills.
 */
using UnityEngine;
using System.Collections.Generic;

// The options panel: shows the saved options; its controls change one, which is saved and applied at once
// (volumes to every audio controller, fullscreen to the screen; RigidbodyFPS and the events read the rest).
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
	public GameObject musicUpButton, musicDownButton, effectsUpButton, effectsDownButton, fullscreenButton, crouchButton, flashyButton;

	[HideInInspector]
	public int musicVolume, effectsVolume, fullscreen, crouchToggle, flashyEffects;

	// Hooks the panel's buttons to the changes they make
	public virtual void Awake() {
		// Each lambda ignores the clicked object. NGUI's UIEventListener.Get adds a listener
		// component to the button if it has none.
		UIEventListener.Get(musicUpButton).onClick = go => ChangeMusicVolume(1);
		UIEventListener.Get(musicDownButton).onClick = go => ChangeMusicVolume(-1);
		UIEventListener.Get(effectsUpButton).onClick = go => ChangeEffectsVolume(1);
		UIEventListener.Get(effectsDownButton).onClick = go => ChangeEffectsVolume(-1);
		UIEventListener.Get(fullscreenButton).onClick = go => ToggleFullscreen();
		UIEventListener.Get(crouchButton).onClick = go => ToggleCrouch();
		UIEventListener.Get(flashyButton).onClick = go => ToggleFlashyEffects();
	}

	public virtual void GetOptionPrefs() {
		musicVolume = PlayerPrefs.GetInt("MusicVolume", 10);
		effectsVolume = PlayerPrefs.GetInt("EffectsVolume", 10);
		// When nothing is stored, fullscreen defaults to the screen's current state.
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
		// Only 1 shows as On; any other value shows Off.
		return Localization.Get(v == 1 ? "On" : "Off");
	}

	public virtual void Show() {
		GetOptionPrefs();
		UpdateLabels();
	}

	// Volumes go up or down a step, from 0 to 10
	public virtual void ChangeMusicVolume(int step) {
		// Example: a step of 1 at volume 10 stays at 10, and a step of -1 at volume 0 stays at 0.
		Save("MusicVolume", Mathf.Clamp(musicVolume + step, 0, 10));
	}

	public virtual void ChangeEffectsVolume(int step) {
		Save("EffectsVolume", Mathf.Clamp(effectsVolume + step, 0, 10));
	}

	public virtual void ToggleFullscreen() {
		// The new screen state comes from the field: a stored 0 turns fullscreen on, and a stored
		// 1 turns it off.
		Screen.fullScreen = fullscreen == 0;
		// For a 0/1 flag, 1 minus the value turns 0 into 1 and 1 into 0.
		Save("Fullscreen", 1 - fullscreen);
	}

	public virtual void ToggleCrouch() {
		Save("CrouchToggle", 1 - crouchToggle);
	}

	public virtual void ToggleFlashyEffects() {
		Save("FlashyEffects", 1 - flashyEffects);
	}

	void Save(string key, int value) {
		PlayerPrefs.SetInt(key, value);
		GetOptionPrefs();
		foreach(AudioSourceControl a in audioControllers)
			a.UpdateVolumes(musicVolume * 1f/10, effectsVolume * 1f/10);
		UpdateLabels();
	}
}
