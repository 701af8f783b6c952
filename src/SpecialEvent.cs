using UnityEngine;

// A special event of a level: its texts, duration and the EventObject prefab that runs it.
public class SpecialEvent : ScriptableObject {
	public string eventName;
	public string eventText;
	public float eventDur;
	public GameObject spawnObj;
	public bool spawnInRoom;
	public float spawnX, spawnY, spawnZ;
	public bool flashy;
	public bool excludeFromLB;
	EventObject eventObj;

	public virtual void init(string eventName, string eventText, float eventDur, GameObject spawnObj, bool spawnInRoom, float spawnX, float spawnY, float spawnZ, bool flashy) {
		this.eventName = eventName; this.eventText = eventText; this.eventDur = eventDur; this.spawnObj = spawnObj;
		this.spawnInRoom = spawnInRoom; this.spawnX = spawnX; this.spawnY = spawnY; this.spawnZ = spawnZ; this.flashy = flashy;
	}

	// Spawns the event object in the current room (at the room's floor centre + spawn offset) or at the spawn point.
	public virtual void StartEvent() {
		Debug.Log("Event " + eventName + " started for " + eventDur + " s");
		if(spawnObj == null) return;
		Transform room = LevelManager.currRoomTransform;
		Bounds bounds = LevelManager.currBuildingBounds;
		if(room != null) {
			Transform trigger = room.Find("Trigger");
			Collider col = trigger != null ? trigger.GetComponent<Collider>() : null;
			bounds = col != null ? col.bounds : new Bounds(room.position, Vector3.zero);
		}
		Vector3 offset = new Vector3(spawnX, spawnY, spawnZ);
		Vector3 pos = spawnInRoom ? new Vector3(bounds.center.x, bounds.min.y, bounds.center.z) + offset : offset;
		GameObject go = Object.Instantiate(spawnObj, pos, spawnObj.transform.rotation);
		eventObj = go.GetComponent<EventObject>();
		if(eventObj == null) return;
		eventObj.roomTransform = room;
		eventObj.roomBounds = bounds;
		eventObj.eventDur = eventDur;
		eventObj.StartEvent();
	}

	public virtual void StopEvent() {
		Debug.Log("Event " + eventName + " ended");
		if(eventObj != null) eventObj.StopEvent();
		eventObj = null;
	}
}
