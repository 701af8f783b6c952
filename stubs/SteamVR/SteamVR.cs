// Stand-in for the SteamVR plugin: tracked objects/controllers and controller devices whose state the host sets.
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

namespace Valve.VR
{
	public enum EVRButtonId
	{
		k_EButton_ApplicationMenu = 1, k_EButton_Grip = 2, k_EButton_SteamVR_Touchpad = 32,
	}
}

public class SteamVR_TrackedObject : MonoBehaviour
{
	public enum EIndex { Hmd = 0, Device1, Device2 }
	public EIndex index;
	public Transform origin;
}

// Reads its pad from the device of the SteamVR_TrackedObject on its object each frame.
public class SteamVR_TrackedController : MonoBehaviour
{
	public bool padPressed;

	public virtual void Update()
	{
		SteamVR_TrackedObject t = GetComponent<SteamVR_TrackedObject>();
		if (t == null) return;
		padPressed = SteamVR_Controller.Input((int)t.index).GetPress(EVRButtonId.k_EButton_SteamVR_Touchpad);
	}
}

public static class SteamVR_Controller
{
	static readonly Dictionary<int, Device> devices = new Dictionary<int, Device>();

	public static Device Input(int deviceIndex)
	{
		Device d;
		if (!devices.TryGetValue(deviceIndex, out d)) devices[deviceIndex] = d = new Device();
		return d;
	}

	// HOST: forget every device.
	public static void Reset() { devices.Clear(); }

	// HOST sets velocity, angularVelocity, buttons (SetButton) and axes (SetAxis); a button change shows from the next frame.
	public class Device
	{
		class Button { public bool down; public int changeFrame; }
		readonly Dictionary<EVRButtonId, Button> buttons = new Dictionary<EVRButtonId, Button>();
		readonly Dictionary<EVRButtonId, Vector2> axes = new Dictionary<EVRButtonId, Vector2>();

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		// HOST-readable haptic pulses (durations in microseconds).
		public readonly List<ushort> hapticPulses = new List<ushort>();

		Button B(EVRButtonId id)
		{
			Button b;
			if (!buttons.TryGetValue(id, out b)) buttons[id] = b = new Button();
			return b;
		}

		public void SetButton(EVRButtonId id, bool down)
		{
			Button b = B(id);
			bool was = GetPress(id);
			b.down = down;
			b.changeFrame = down != was ? Time.frameCount + 1 : 0;
		}

		public void SetAxis(EVRButtonId id, Vector2 v) { axes[id] = v; }

		public bool GetPress(EVRButtonId id) { Button b = B(id); return Time.frameCount >= b.changeFrame ? b.down : !b.down; }
		public bool GetPressDown(EVRButtonId id) { Button b = B(id); return b.down && b.changeFrame == Time.frameCount; }
		public bool GetPressUp(EVRButtonId id) { Button b = B(id); return !b.down && b.changeFrame == Time.frameCount; }

		public Vector2 GetAxis(EVRButtonId id = EVRButtonId.k_EButton_SteamVR_Touchpad)
		{
			Vector2 v;
			return axes.TryGetValue(id, out v) ? v : Vector2.zero;
		}

		public void TriggerHapticPulse(ushort durationMicroSec = 500, EVRButtonId buttonId = EVRButtonId.k_EButton_SteamVR_Touchpad)
		{
			hapticPulses.Add(durationMicroSec);
		}
	}
}
