/*
 * Temporarily makes a random object the high-value item at double points and updates the UI to
 * match. It saves the previous item and multiplier first, and StopEvent restores both.
 */
using System;

using UnityEngine;

[Serializable]
public partial class RandHiValEvent : EventObject {
	private string startObj;

	private int startVal;

	public override void StartEvent() {
		startObj = LevelManager.currGameMode.highValObj;
		startVal = LevelManager.currGameMode.valMultiplier;
		// The chosen name is removed from valObjs and is not put back on stop.
		int newInd = UnityEngine.Random.Range(0, LevelManager.currGameMode.valObjs.Count);
		LevelManager.currGameMode.highValObj = LevelManager.currGameMode.valObjs[newInd];
		LevelManager.currGameMode.valObjs.RemoveAt(newInd);
		// The multiplier doubles, for example from 5 to 10. The "n0" format adds thousands
		// separators, so a value of 1000 shows as "= 1,000".
		LevelManager.currGameMode.valMultiplier = LevelManager.currGameMode.valMultiplier * 2;
		int pts = LevelManager.currGameMode.valMultiplier;
		LevelManager.roomManager.playerUI.highValObjSpr.spriteName = LevelManager.currGameMode.highValObj;
		LevelManager.roomManager.playerUI.highValObjPts.text = "= " + pts.ToString("n0");
	}

	public override void StopEvent() {
		LevelManager.currGameMode.highValObj = startObj;
		LevelManager.currGameMode.valMultiplier = startVal;
		LevelManager.roomManager.playerUI.highValObjSpr.spriteName = LevelManager.currGameMode.highValObj;
		LevelManager.roomManager.playerUI.highValObjPts.text = "= " + LevelManager.currGameMode.valMultiplier.ToString("n0");
		base.StopEvent();
	}
}
