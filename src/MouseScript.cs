/*
 * Lets a collider tagged Paw catch this mouse. A catch spawns a treasure box 3 units above, plays
 * catchSound, tells GameManager and destroys the mouse.
 */
using System;

using UnityEngine;

[Serializable]
public partial class MouseScript : MonoBehaviour {
	public GameObject treasureBox;

	public AudioClip catchSound;

	private bool mouseCaught;

	public virtual void OnTriggerEnter(Collider col) {
		// Destroy takes effect only at the end of the frame, so mouseCaught stops a second Paw
		// collider from scoring the same mouse twice.
		if(!mouseCaught && col.gameObject.CompareTag("Paw")) {
			mouseCaught = true;
			Instantiate(treasureBox, (transform.position + (Vector3.up * 3)), UnityEngine.Random.rotation);
			LevelManager.roomManager.audioSourceSFX.PlayOneShot(catchSound);
			GameManager.MouseCaught();
			Destroy(gameObject);
		}
	}
}
