using UnityEngine;

// A pooled effect (fall particles, or a pooled audio object): it goes back to the pool by deactivating
// itself once its time is up, or, with an AudioSource, once its clip has finished.
[System.Serializable]
public class ParticleManager : MonoBehaviour {
	[HideInInspector]
	public int particleType;
	public Color[] typeColors;
	public float lifeTime = 1f;

	private float timer;
	private AudioSource source;

	public virtual void OnEnable() {
		timer = lifeTime;
		source = GetComponent<AudioSource>();
		Renderer rend = GetComponent<Renderer>();
		if(rend != null && typeColors != null && particleType < typeColors.Length)
			rend.material.color = typeColors[particleType];
	}

	public virtual void Update() {
		timer -= Time.deltaTime;
		if(source != null ? !source.isPlaying : timer <= 0)
			gameObject.SetActive(false);
	}
}
