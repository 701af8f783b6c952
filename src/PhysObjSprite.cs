using UnityEngine;

// A ticker/tally icon for an object: its points and hit count labels and a "new" sticker.
[System.Serializable]
public class PhysObjSprite : MonoBehaviour {
	public UILabel pointsLabel;
	public UILabel multiLabel;
	public GameObject newSticker;

	[HideInInspector]
	public bool isNew;
	private int points = -1;
	private int basePoints = -1;
	private int multi = 1;

	// A negative value hides the label.
	public virtual void SetPoints(int p) {
		points = basePoints = p;
	}

	public virtual void SetMulti(int m) {
		multi = m;
		UpdateLabels();
	}

	public virtual void UpdateLabels() {
		if(pointsLabel != null)
			pointsLabel.text = points >= 0 ? "+" + points.ToString("n0") : string.Empty;
		if(multiLabel != null)
			multiLabel.text = multi > 1 ? "x" + multi.ToString("n0") : string.Empty;
		if(newSticker != null)
			newSticker.SetActive(isNew);
	}

	// The same object was hit again: one more in the count and its points again.
	public virtual void HitAnother() {
		multi = Mathf.Max(multi, 1) + 1;
		if(basePoints >= 0)
			points += basePoints;
		UpdateLabels();
	}
}
