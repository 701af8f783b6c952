using UnityEngine;

// Spins the intro camera around its vertical axis.
[System.Serializable]
public class AnimateCameraSpin : MonoBehaviour {
	public float speed = 2;

	public virtual void Update() {
		transform.Rotate(0, speed * 10 * Time.deltaTime, 0, Space.World);
	}
}
