/*
 * Damageable dispenser where each hit plays a sound and particles. In non-Vive modes it loses a
 * hitpoint, and at zero it drops a treasure box and marks the toy played with.
 */
using UnityEngine;

[System.Serializable]
public class UpgradeDispenser : DamageableObject {

	public AudioClip hitAudio1;
	public GameObject treasureBox;

	public GameObject interactParticles;

	public override void Awake () {
        base.Awake();
	}
	
	public override void HitObject (Vector3 hitPos) {
		if(hitpoints > 0){
            if (LevelManager.currVRMode != LevelManager.VRModes.VIVE)
                hitpoints -= 1;
			LevelManager.roomManager.RequestAudioObject (hitPos, hitAudio1);
			Instantiate (hitParticles, hitPos, Quaternion.identity);
			// With 3 hitpoints, the third hit drops the box; later hits are ignored because
			// hitpoints is no longer above zero.
			if(hitpoints == 0){
                if(LevelManager.currVRMode != LevelManager.VRModes.VIVE)
				    Instantiate(treasureBox, transform.position+Vector3.up*3, Random.rotation);

				LevelManager.roomManager.RequestAudioObject (hitPos, LevelManager.roomManager.levelUpSound);
                GameManager.CatToyPlayedWith();
				if(interactParticles != null)
					interactParticles.SetActive(false);
			}
		}
	}
}
