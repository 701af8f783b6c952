using UnityEngine;

// The special event popup: once shown, it goes away after its delay and starts the next event if the
// level still runs (the schedule's own condition).
[System.Serializable]
public class EventPopup : MonoBehaviour {
	public float delay = 3;

	public virtual void Start() {
		Debug.Log("Event popup: " + LevelManager.currEvents[0].eventName + " in " + delay + " s");
	}

	public virtual void Update() {
		delay -= Time.deltaTime;
		if(delay > 0)
			return;
		Destroy(gameObject);
		RoomManager rm = LevelManager.roomManager;
		if(rm != null && !rm.inEvent && !rm.done && !rm.gameOver && rm.currGameState == GameStates.MAIN && LevelManager.currEvents.Count > 0)
			rm.StartEvent(LevelManager.currEvents[0]);
	}
}
