/*
 * Volumes are stored as integers 0 to 10 and divided by 10 to get an AudioSource volume; unset
 * keys count as 10, full volume.
 */
using UnityEngine;
using System.Collections.Generic;

// Applies the saved music and effects volumes (PlayerPrefs "MusicVolume"/"EffectsVolume", 0-10) to its sources.
[System.Serializable]
public class AudioSourceControl : MonoBehaviour {
	/// <summary>
	/// The builders fill these lists before Start runs.
	/// </summary>
	public List<AudioSource> musicPlayers = new List<AudioSource>();
	public List<AudioSource> sfxPlayers = new List<AudioSource>();

	public virtual void Start() {
		// The 1f/10 keeps the division in floats, so 7 becomes 0.7.
		UpdateVolumes(PlayerPrefs.GetInt("MusicVolume", 10) * 1f/10, PlayerPrefs.GetInt("EffectsVolume", 10) * 1f/10);
	}

	/// <summary>
	/// Null entries are skipped.
	/// </summary>
	public virtual void UpdateVolumes(float music, float effects) {
		foreach(AudioSource a in musicPlayers)
			if(a != null) a.volume = music;
		foreach(AudioSource a in sfxPlayers)
			if(a != null) a.volume = effects;
	}
}
