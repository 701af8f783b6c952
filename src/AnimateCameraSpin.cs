using UnityEngine;

// Spins the intro camera around its vertical axis; when the intro's time is over or the jump key is
// pressed, it starts the level (RoomManager.InitializeGame).
[System.Serializable]
public class AnimateCameraSpin : MonoBehaviour {
	public float speed = 2;
	public float introTime = 5;
	private float timer;

	public virtual void Update() {
		transform.Rotate(0, speed * 10 * Time.deltaTime, 0, Space.World);
		timer += Time.deltaTime;
		RoomManager rm = LevelManager.roomManager;
		if((timer >= introTime || ControlManager.currActions.Jump.WasPressed) && rm != null && rm.preInitialized && !rm.initialized)
			rm.InitializeGame();
	}
}
