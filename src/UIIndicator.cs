using UnityEngine;

// A HUD label that follows a world target (plus an offset) and goes away with it.
[System.Serializable]
public class UIIndicator : MonoBehaviour {
	[HideInInspector]
	public Transform target;
	[HideInInspector]
	public Vector3 offset;
	[HideInInspector]
	public Camera playerCamera;
	[HideInInspector]
	public Camera playerUICamera;

	public virtual void LateUpdate() {
		if(target == null) {
			Destroy(gameObject);
			return;
		}
		transform.position = target.position + offset;
	}
}
