using UnityEngine;

// An object a paw can hit a number of times; subclasses decide what each hit does.
[System.Serializable]
public class DamageableObject : MonoBehaviour {
	public int hitpoints = 3;
	public GameObject hitParticles;
	public float hitCooldown = 0.25f;

	protected float lastHitTime;

	public virtual void Awake() {
		lastHitTime = -hitCooldown;
	}

	public virtual void Update() {
	}

	// One paw entry counts as one hit; the cooldown (timed, since subclasses replace Update) stops a swat hitting twice.
	public virtual void OnTriggerEnter(Collider col) {
		if(col.CompareTag("Paw") && Time.time - lastHitTime >= hitCooldown) {
			lastHitTime = Time.time;
			HitObject(col.transform.position);
		}
	}

	public virtual void HitObject(Vector3 hitPos) {
		if(hitpoints <= 0)
			return;
		hitpoints -= 1;
		if(hitParticles != null)
			Instantiate(hitParticles, hitPos, Quaternion.identity);
	}
}
