// Stand-in for Unity's UI module (UnityEngine.UI): Image and Text components holding their values.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		[SerializeField] float mFillAmount = 1f;
		public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}
}
