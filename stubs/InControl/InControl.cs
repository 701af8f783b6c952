// Stand-in for the InControl input kit: action sets and actions fed by keys/mouse from UnityEngine.Input; no pads here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public enum BindingSourceType { None, DeviceBindingSource, KeyBindingSource, MouseBindingSource }

	public enum Key
	{
		None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Key0, Key1, Key2, Key3, Key4, Key5, Key6, Key7, Key8, Key9,
		UpArrow, DownArrow, LeftArrow, RightArrow, Space, Return, Escape, Tab, Backspace,
		Shift, LeftShift, RightShift, Control, LeftControl, RightControl, Alt, LeftAlt, RightAlt
	}

	public enum Mouse { None, LeftButton, RightButton, MiddleButton, NegativeX, PositiveX, NegativeY, PositiveY, PositiveScrollWheel, NegativeScrollWheel }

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
		internal override float Now { get { return 0f; } }
		internal override float Prev { get { return 0f; } }
	}

	public class InputDevice
	{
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
		public KeyCode[][] keys;
		public Mouse mouse;
		int frame = -1;
		float axisNow, axisPrev;

		static KeyCode[] Codes(Key k)
		{
			switch (k) {
				case Key.Shift: return new[] { KeyCode.LeftShift, KeyCode.RightShift };
				case Key.Control: return new[] { KeyCode.LeftControl, KeyCode.RightControl };
				case Key.Alt: return new[] { KeyCode.LeftAlt, KeyCode.RightAlt };
			}
			string n = k.ToString();
			return new[] { (KeyCode)Enum.Parse(typeof(KeyCode), n.StartsWith("Key") ? "Alpha" + n.Substring(3) : n) };
		}

		public Binding(Key[] combo) { type = BindingSourceType.KeyBindingSource; keys = Array.ConvertAll(combo, Codes); }
		public Binding(Mouse m) { type = BindingSourceType.MouseBindingSource; mouse = m; }

		static bool KeyNow(KeyCode c) { return Input.GetKey(c); }
		static bool KeyPrev(KeyCode c) { return (Input.GetKey(c) && !Input.GetKeyDown(c)) || Input.GetKeyUp(c); }

		public float Get(bool prev)
		{
			if (type == BindingSourceType.KeyBindingSource)
				return Array.TrueForAll(keys, alt => Array.Exists(alt, c => prev ? KeyPrev(c) : KeyNow(c))) ? 1f : 0f;
			if (type != BindingSourceType.MouseBindingSource) return 0f;
			int b = mouse == Mouse.LeftButton ? 0 : mouse == Mouse.RightButton ? 1 : mouse == Mouse.MiddleButton ? 2 : -1;
			if (b >= 0) return (prev ? (Input.GetMouseButton(b) && !Input.GetMouseButtonDown(b)) || Input.GetMouseButtonUp(b) : Input.GetMouseButton(b)) ? 1f : 0f;
			int f = Time.frameCount;
			if (f != frame) {
				string axis = mouse <= Mouse.PositiveX ? "Mouse X" : mouse <= Mouse.PositiveY ? "Mouse Y" : "Mouse ScrollWheel";
				bool negative = mouse == Mouse.NegativeX || mouse == Mouse.NegativeY || mouse == Mouse.NegativeScrollWheel;
				axisPrev = frame == f - 1 ? axisNow : 0f;
				axisNow = Mathf.Max(0f, Input.GetAxis(axis) * (negative ? -1f : 1f));
				frame = f;
			}
			return prev ? axisPrev : axisNow;
		}
	}

	public class PlayerAction : OneAxisInputControl
	{
		public readonly string Name;
		public readonly PlayerActionSet Owner;
		internal readonly List<Binding> bindings = new List<Binding>();

		public PlayerAction(string name, PlayerActionSet owner) { Name = name; Owner = owner; owner.Actions.Add(this); }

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
		public readonly List<PlayerAction> Actions = new List<PlayerAction>();
		BindingSourceType last;

		public PlayerAction CreatePlayerAction(string name) { return new PlayerAction(name, this); }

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
