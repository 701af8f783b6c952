/*
 * At start, resets time scale to normal and, outside VR, locks and hides the cursor. It also
 * cycles a fur material index.
 */
using UnityEngine;

[System.Serializable]
public class StartIntroCinematic : MonoBehaviour {

	public GameObject roomManager;
	public GameObject cat;
	public Material[] furMaterials;
	public Mesh[] catMeshes;

	private int matInd;

	public virtual void Start () {
        // Resets the time scale in case an earlier scene left time slowed or paused.
        Time.timeScale = 1;
        if (LevelManager.currVRMode == LevelManager.VRModes.NONE)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
	}
	
	public virtual void Update () {
	}

	public virtual void ChangeMaterial () {
		// With three materials, the index runs 0, 1, 2, 0; with none, it stays 0.
		if (matInd < furMaterials.Length - 1)
			matInd += 1;
		else
			matInd = 0;
	}
}
