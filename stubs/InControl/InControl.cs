// Stand-in for the InControl input kit: action sets and actions fed by keys/mouse from UnityEngine.Input; no pads here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public enum BindingSourceType { None, DeviceBindingSource, KeyBindingSource, MouseBindingSource }

	public enum Key { A, C, D, E, F, M, Q, S, W, UpArrow, DownArrow, LeftArrow, RightArrow, Space, LeftControl }

	public enum Mouse { LeftButton, RightButton, NegativeX, PositiveX, NegativeY, PositiveY }

	// Value now and one frame ago; pressed edges compare the two.
	public abstract class OneAxisInputControl
	{
		internal abstract float Now { get; }
		internal abstract float Prev { get; }
		public float Value { get { return Now; } }
		public bool IsPressed { get { return Now != 0f; } }
		public bool WasPressed { get { return Now != 0f && Prev == 0f; } }
		public bool WasReleased { get { return Now == 0f && Prev != 0f; } }
	}

	public class InputControl : OneAxisInputControl
	{
		/// <summary>
		/// This control always reads zero here, whereas real InControl controls read their device.
		/// </summary>
		internal override float Now { get { return 0f; } }
		internal override float Prev { get { return 0f; } }
	}

	public class InputDevice
	{
		/// <summary>
		/// Always false in this stub, unlike InControl, where it follows the device's menu button.
		/// </summary>
		public bool MenuWasPressed { get { return false; } }
		public InputControl RightStickY = new InputControl();
	}

	public static class InputManager
	{
		public static InputDevice ActiveDevice { get; } = new InputDevice();
	}

	// One binding: a key combo or a mouse button/axis.
	class Binding
	{
		public BindingSourceType type;
		public KeyCode[] keys;
		public Mouse mouse;
		int frame = -1;
		float axisNow, axisPrev;

		public Binding(Key[] combo) { type = BindingSourceType.KeyBindingSource; keys = Array.ConvertAll(combo, k => (KeyCode)Enum.Parse(typeof(KeyCode), k.ToString())); }
		public Binding(Mouse m) { type = BindingSourceType.MouseBindingSource; mouse = m; }

		// Held one frame ago: held now and not just pressed, or just released.
		static bool Was(KeyCode c) { return (Input.GetKey(c) && !Input.GetKeyDown(c)) || Input.GetKeyUp(c); }

		public float Get(bool prev)
		{
			if (type == BindingSourceType.KeyBindingSource)
				return Array.TrueForAll(keys, c => prev ? Was(c) : Input.GetKey(c)) ? 1f : 0f;
			if (mouse <= Mouse.RightButton) { KeyCode b = KeyCode.Mouse0 + (int)mouse; return (prev ? Was(b) : Input.GetKey(b)) ? 1f : 0f; }
			int f = Time.frameCount;
			if (f != frame) {
				bool negative = mouse == Mouse.NegativeX || mouse == Mouse.NegativeY;
				axisPrev = frame == f - 1 ? axisNow : 0f;
				axisNow = Mathf.Max(0f, Input.GetAxis(mouse <= Mouse.PositiveX ? "Mouse X" : "Mouse Y") * (negative ? -1f : 1f));
				frame = f;
			}
			return prev ? axisPrev : axisNow;
		}
	}

	public class PlayerAction : OneAxisInputControl
	{
		internal readonly List<Binding> bindings = new List<Binding>();

		internal PlayerAction(PlayerActionSet owner) { owner.Actions.Add(this); }

		public void AddDefaultBinding(params Key[] keys) { bindings.Add(new Binding(keys)); }
		public void AddDefaultBinding(Mouse control) { bindings.Add(new Binding(control)); }

		internal float Get(bool prev)
		{
			float v = 0f;
			foreach (Binding b in bindings) v = Mathf.Max(v, b.Get(prev));
			return v;
		}
		internal override float Now { get { return Get(false); } }
		internal override float Prev { get { return Get(true); } }
	}

	public class PlayerOneAxisAction : OneAxisInputControl
	{
		readonly PlayerAction neg, pos;
		internal PlayerOneAxisAction(PlayerAction negative, PlayerAction positive) { neg = negative; pos = positive; }
		internal override float Now { get { return pos.Get(false) - neg.Get(false); } }
		internal override float Prev { get { return pos.Get(true) - neg.Get(true); } }
	}

	public abstract class PlayerActionSet
	{
		internal readonly List<PlayerAction> Actions = new List<PlayerAction>();
		BindingSourceType last;

		/// <summary>
		/// The name is ignored in this stub, unlike InControl, where it becomes the action's name.
		/// </summary>
		public PlayerAction CreatePlayerAction(string name) { return new PlayerAction(this); }

		public PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction)
		{
			return new PlayerOneAxisAction(negativeAction, positiveAction);
		}

		// The kind of the binding that last gave input.
		public BindingSourceType LastInputType
		{
			get {
				foreach (PlayerAction a in Actions)
					foreach (Binding b in a.bindings)
						if (b.Get(false) != 0f) return last = b.type;
				return last;
			}
		}
	}
}
