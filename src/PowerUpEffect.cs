using UnityEngine;

// The visual effect of a running power-up; StopEffect ends it before it is destroyed.
[System.Serializable]
public class PowerUpEffect : MonoBehaviour {
	public GameObject[] effectObjs;

	public virtual void StopEffect() {
		if(effectObjs != null)
			foreach(GameObject go in effectObjs)
				if(go != null) go.SetActive(false);
	}
}
