using UnityEngine;
using UnityEngine.SceneManagement;



using UnityEngine.UI;



public class VRLevelSelect : MonoBehaviour{

	public Color imgActiveColor;
	public Color imgInactiveColor;

	public Color outlineColor;
	public Color outlineHoverColor;

	private int selectedLevel;

	private GameObject selectedObj;		//null by default


	/// <summary>
	/// Selecting happens by touching a level object; only one is highlighted at a time.
	/// </summary>
	public virtual void OnTriggerEnter(Collider col){
		if(col.gameObject.CompareTag("LevelSelectObj")){

			//if the first one we've selected, or selecting a new one
			if(selectedObj == null || selectedObj != col.gameObject){


				//reset last obj image
				if(selectedObj){
					((Image)selectedObj.GetComponent(typeof(Image))).color = imgInactiveColor;
				}


				// int.Parse throws if the object name is not an integer.
				selectedLevel = int.Parse(col.gameObject.name);		//objects should be named after their target level
				LevelManager.forceLevel = selectedLevel;

				selectedObj = col.gameObject;

				((Image)selectedObj.GetComponent(typeof(Image))).color = imgActiveColor;
				// Draws the highlighted item above its siblings in the UI.
				selectedObj.transform.SetAsLastSibling();
			}


		}

	}
}
