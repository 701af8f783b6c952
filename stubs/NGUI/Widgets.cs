// Stand-in for the NGUI UI kit: widgets (UIWidget, UILabel, UISprite, UIFont), layout (UIGrid) and NGUITools.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
}

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public NGUIText.Alignment alignment;
	public UIFont bitmapFont;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center }
}

// Lays out the active children in rows of maxPerLine (0: one row), cells 200 apart.
public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	const float cellWidth = 200f, cellHeight = 200f;

	public void Reposition()
	{
		int i = 0;
		foreach (Transform t in transform) {
			if (!t.gameObject.activeSelf) continue;
			int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
			t.localPosition = new Vector3(x * cellWidth, -y * cellHeight, t.localPosition.z);
			i++;
		}
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (parent != null) {
			go.transform.SetParent(parent.transform, false);
			go.layer = parent.layer;
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	// Unparents at once (so child counts drop now) and destroys at the end of the frame.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
}
