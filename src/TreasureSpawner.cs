/*
 * Replaces itself on load with a box: a power-up box about one time in five while the room is not
 * done, otherwise an upgrade box.
 */
using UnityEngine;

[System.Serializable]
public class TreasureSpawner : MonoBehaviour {

	public GameObject upgradeBox;
	public GameObject powerUpBox;

	public virtual void Awake () {
		// Random.value includes both 0 and 1, so 0.2 gives about a 20 percent chance.
		if (!LevelManager.roomManager.done && Random.value <= 0.2f){
			Instantiate (powerUpBox, transform.position, transform.rotation);
        }
		else
			Instantiate (upgradeBox, transform.position, transform.rotation);
		Destroy (gameObject);
	}
}
