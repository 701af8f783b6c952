/*
 * At start, sets the level's current cat to the entry at catSelectInd in the assigned cat list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VRCatSelectController : MonoBehaviour {

	public CatList catList;
	public int catSelectInd;

	public List<Sprite> catThumbSprites = new List<Sprite> ();

	public virtual void Start () {
		LevelManager.currCat = catList.catList [catSelectInd];
	}
}
