/*
 * Breaks into pieces the first time it hits the floor, scattering them and playing a break sound.
 * It then spawns its reward unless it holds a key inside the litterbox level, and destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class TreasureBox : MonoBehaviour {

	public GameObject spawnObj;
	public GameObject breakPieces;

    [HideInInspector]
    public bool hasHitFloor;

	public bool containsKey;

	public audioClips audios = new audioClips ();
	private AudioClip[] audioList = new AudioClip[3];
	public AudioClip breakSoundKey;
	public AudioClip breakSound;

	private bool broken;

	public virtual void Start () {
		audioList [0] = audios.audio1;
		audioList [1] = audios.audio2;
		audioList [2] = audios.audio3;
	}

	public virtual void OnCollisionEnter (Collision collision) {
		if(collision.gameObject.CompareTag("Floor") && !broken){
			// The flag stops a second floor contact from breaking the box twice before Destroy
			// takes effect.
			broken = true;
			// The field is overwritten with the spawned instance, so later code refers to the
			// copy, not the prefab.
			breakPieces = Instantiate(breakPieces, transform.position, transform.rotation);
			breakPieces.transform.localScale = transform.localScale;
			breakPieces.transform.parent = transform.parent;
            if(containsKey && !LevelManager.isLitterbox)
                LevelManager.roomManager.RequestAudioObject(transform.position, breakSoundKey);
            else
                LevelManager.roomManager.RequestAudioObject(transform.position, breakSound);

			Vector3 parentPoint = breakPieces.transform.position;
			foreach(Rigidbody rb in breakPieces.GetComponentsInChildren<Rigidbody>()){
				// Pieces are pushed outward from the centre with a fixed upward part. For example,
				// a piece 1 unit along +x gives direction (1, 0.5, 0), normalized to about (0.89,
				// 0.45, 0), for an impulse of about (44.7, 22.4, 0).
				Vector3 dir = new Vector3( rb.transform.TransformPoint(rb.centerOfMass).x-parentPoint.x, 0.5f ,rb.transform.TransformPoint(rb.centerOfMass).z-parentPoint.z);
				rb.AddForce(50*dir.normalized, ForceMode.Impulse);
			}
            // This reduces to "not both key and litterbox".
            if (!containsKey || (containsKey && !LevelManager.isLitterbox))
            {
                GameObject reward = Instantiate(spawnObj, transform.position, Quaternion.identity);
                reward.transform.parent = transform.parent;
            }
			Destroy(gameObject);
		}
	}

	public virtual void OnTriggerEnter (Collider collider) {
		if(collider.CompareTag ("Paw"))
			LevelManager.roomManager.RequestAudioObject(transform.position, audios.hitAudio1);
	}
}
