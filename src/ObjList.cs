using UnityEngine;

// A group of object prefabs to spawn from.
public class ObjList : ScriptableObject {
	public GameObject[] objList = new GameObject[0];
}
