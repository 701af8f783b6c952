/*
 * Drops a treasure box three units up and plays the level-up sound the first time the player
 * enters this trigger.
 */
using UnityEngine;

[System.Serializable]
public class UpgradeDispenserTrigger : MonoBehaviour {

	public GameObject treasureBox;
	public AudioSource sound;
	private bool triggered;

	public GameObject interactParticles;

	public virtual void Start () {
	}
	
	public virtual void OnTriggerEnter (Collider collider) {

		if (collider.CompareTag ("Player") && !triggered) {
			// The -90 X rotation sets the box's fixed spawn orientation.
			Instantiate (treasureBox, transform.position + Vector3.up * 3, Quaternion.Euler (-90, 0, 0));
			LevelManager.roomManager.RequestAudioObject(transform.position, LevelManager.roomManager.levelUpSound);
			triggered = true;
			if(interactParticles != null)
				interactParticles.SetActive(false);
		}
	}
}
