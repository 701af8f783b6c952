using UnityEngine;

// An object a paw can hit a number of times; subclasses decide what each hit does.
[System.Serializable]
public class DamageableObject : MonoBehaviour {
	public int hitpoints = 3;
	public GameObject hitParticles;

	public virtual void Awake() {
	}

	public virtual void Update() {
	}

	// One paw entry counts as one hit.
	public virtual void OnTriggerEnter(Collider col) {
		if(col.CompareTag("Paw"))
			HitObject(col.transform.position);
	}

	public virtual void HitObject(Vector3 hitPos) {
		if(hitpoints <= 0)
			return;
		hitpoints -= 1;
		if(hitParticles != null)
			Instantiate(hitParticles, hitPos, Quaternion.identity);
	}
}
