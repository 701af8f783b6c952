using System;
using UnityEngine;

// Sounds of a treasure box.
[Serializable]
public class audioClips {
	public AudioClip audio1;
	public AudioClip audio2;
	public AudioClip audio3;
	public AudioClip hitAudio1;
}
