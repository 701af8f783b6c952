using UnityEngine;

// Holds the animator of a spawned cat model.
[System.Serializable]
public class CatAnimationManager : MonoBehaviour {
	public Animator thisAnimator;
}
