using UnityEngine;

// A button showing a saved level: its building and seed.
[System.Serializable]
public class SavedLevelButton : MonoBehaviour {
	public UILabel levelLabel;
	public UILabel seedLabel;

	public virtual void SetButtonValues(int type, int seed) {
		if(levelLabel != null) levelLabel.text = Localization.Get("Level") + " " + (type + 1);
		if(seedLabel != null) seedLabel.text = seed.ToString();
	}
}
