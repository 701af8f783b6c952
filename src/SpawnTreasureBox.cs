/*
 * Places one treasure box 0.63 units above this object at start, aligned with the spawn surface's
 * rotation.
 */
using UnityEngine;

[System.Serializable]
public class SpawnTreasureBox : MonoBehaviour {

	public Collider spawnSurface;
	public GameObject treasureBox;

	public virtual void Start () {
		Instantiate(treasureBox, transform.position + Vector3.up*0.63f, spawnSurface.transform.rotation);
	}
}
