using System.Collections.Generic;
using UnityEngine;

// Collectible prefabs the upgrade and power-up pools are drawn from.
public class UpgradeList : ScriptableObject {
	public List<GameObject> upgradesCommon = new List<GameObject>();
	public List<GameObject> powerUps = new List<GameObject>();
}
