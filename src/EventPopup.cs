using UnityEngine;

// The special event popup: once shown, it starts the next event after its delay and goes away.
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
		if(LevelManager.roomManager != null && !LevelManager.roomManager.inEvent && LevelManager.currEvents.Count > 0)
			LevelManager.roomManager.StartEvent(LevelManager.currEvents[0]);
		Destroy(gameObject);
	}
}
