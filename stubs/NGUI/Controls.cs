// Stand-in for the NGUI UI kit: input-side parts (UICamera, UIEventListener, UIButton, UIKeyNavigation, bars, tweens).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Controller }
	public static GameObject selectedObject, hoveredObject;
	public static ControlScheme currentScheme = ControlScheme.Mouse;
}

// The host "clicks" a button by invoking UIEventListener.Get(go).onClick(go).
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UIKeyNavigation : MonoBehaviour
{
	public GameObject onUp, onDown;
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIScrollBar : UIProgressBar { }

// Plays its factor from 0 to 1 over a second of unscaled time once PlayForward is called.
public abstract class UITweener : MonoBehaviour
{
	float tweenFactor;

	public void ResetToBeginning() { tweenFactor = 0f; OnUpdate(0f); }

	public void PlayForward() { enabled = true; }

	public virtual void Update()
	{
		tweenFactor = Mathf.Clamp01(tweenFactor + Time.unscaledDeltaTime);
		OnUpdate(tweenFactor);
		if (tweenFactor >= 1f) enabled = false;
	}

	protected abstract void OnUpdate(float f);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void OnUpdate(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}
