using UnityEngine;

// A pickup: an upgrade (type 0) raises the modifiers for the run; a power-up (type 1) changes them,
// and the time scale, until RoomManager's power-up timer runs out and reverts them; a key (type 2)
// opens the bonus building of its name ("Buildings/<collName>") as the next level.
[System.Serializable]
public class Collectible : MonoBehaviour {
	public string collName;
	public int collType;
	public int addMove, addJump, addSPower;
	public float powerUpTime = 20f;
	public float powerUpTimeScale = 1f;
	public GameObject effectObj;
	private bool collected;

	public virtual void OnTriggerEnter(Collider col) {
		RoomManager rm = LevelManager.roomManager;
		if(collected || rm == null || !(col.CompareTag("Player") || col.CompareTag("Paw")))
			return;
		collected = true;
		if(collType == 1) {
			if(rm.hasPowerUp) LevelManager.RevertMods();
			if(LevelManager.currPowerUpEffect != null) Destroy(LevelManager.currPowerUpEffect);
			LevelManager.SnapshotMods();
			rm.hasPowerUp = true;
			rm.powerUpTimer = powerUpTime;
			LevelManager.currTimeScale = Time.timeScale = powerUpTimeScale;
			if(effectObj != null) LevelManager.currPowerUpEffect = Instantiate(effectObj, rm.playerObj.transform.position, Quaternion.identity);
		}
		LevelManager.modMove = Mathf.Min(LevelManager.modIncr, LevelManager.modMove + addMove);
		LevelManager.modJump = Mathf.Min(LevelManager.modIncr, LevelManager.modJump + addJump);
		LevelManager.modSPower = Mathf.Min(LevelManager.modIncr, LevelManager.modSPower + addSPower);
		if(collType == 0)
			LevelManager.currUpgrades.Add(this);
		if(collType == 2) {
			rm.AddBonusLevel(Resources.Load("Buildings/" + collName) as Building);
			LevelManager.currKeys2.Remove(collName);
		}
		rm.RequestAudioObject(transform.position, rm.collectSound);
		rm.ShowUpgradeText(Localization.Get(collName), collName, collType);
		if(collType == 1) rm.UpdatePawseStats();
		Destroy(gameObject);
	}
}
