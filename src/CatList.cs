using UnityEngine;

// Every cat the player can pick.
public class CatList : ScriptableObject {
	public Cat[] catList = new Cat[0];
}
