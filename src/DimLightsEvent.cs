/*
 * Dims the room light to lightInt and silences the music for the event. On stop, it restores the
 * saved intensity and the saved volume preference and restarts the music.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public partial class DimLightsEvent : EventObject {
	public float lightInt = 0.1f;

	private float startLightInt;

	public override void StartEvent() {
		startLightInt = LevelManager.roomManager.roomLight.intensity;
		LevelManager.roomManager.roomLight.intensity = lightInt;
		LevelManager.roomManager.audioSourceMusic.volume = 0;
	}

	public override void StopEvent() {
		LevelManager.roomManager.roomLight.intensity = startLightInt;
		// MusicVolume is read on a 0 to 10 scale with a default of 10, so a value of 7 gives a
		// volume of 0.7.
		LevelManager.roomManager.audioSourceMusic.volume = PlayerPrefs.GetInt("MusicVolume", 10) * 1.0f / 10;
		LevelManager.roomManager.audioSourceMusic.Play();
		base.StopEvent();
	}
}
