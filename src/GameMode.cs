using System.Collections.Generic;
using UnityEngine;

// The goal of the current level: its mode, targets and progress (made by BuildingGenerator or the tutorial).
[System.Serializable]
public class GameMode : ScriptableObject {
	// 0 litterbox, 1 points, 2 timed, 3 money, 4 shopping list, 5 tutorial, 6 anti-monotony
	public int mode;
	public int missionVariant;
	public int targetNum, targetScore, currNum, currScore;
	public float currPercent, gameTimer;
	public bool gameWon;
	public string highValObj = string.Empty;
	public int valMultiplier = 1;
	public List<string> valObjs = new List<string>();
	public string secTarget = string.Empty;
	public int secTargetNum, currSecNum;
	public Dictionary<string,int> targetObjDict = new Dictionary<string,int>();
	public Dictionary<string,int> currObjDict = new Dictionary<string,int>();
}
