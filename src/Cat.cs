using System.Collections.Generic;
using UnityEngine;

// A playable cat: its look, sounds and whether it starts locked.
public class Cat : ScriptableObject {
	public string catName;
	public GameObject catPrefab;
	public float scale = 1;
	public Material furMat;
	public Texture2D furTex;
	public Texture2D pawTex;
	public List<AudioClip> meowAudios = new List<AudioClip>();
	public bool locked;
}
