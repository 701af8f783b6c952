// Stand-in for the Unity engine (UnityEngine): Random, LayerMask, attributes, enums, Debug, Time, Input, PlayerPrefs, Screen, Cursor, GUI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Random
	{
		static int seedValue;
		static uint sx, sy, sz, sw;
		/// <summary>
		/// The seed is set to 0 at start-up and on reset, so every run draws the same sequence,
		/// unlike Unity, whose starting seed differs from run to run.
		/// </summary>
		static Random() { seed = 0; }
		internal static void Reset() { seed = 0; }

		public static int seed
		{
			get => seedValue;
			set
			{
				seedValue = value;
				sx = (uint)value; sy = sx * 1812433253u + 1; sz = sy * 1812433253u + 1; sw = sz * 1812433253u + 1;
			}
		}
		static uint Next()
		{
			uint t = sx ^ (sx << 11);
			sx = sy; sy = sz; sz = sw;
			return sw = sw ^ (sw >> 19) ^ t ^ (t >> 8);
		}
		public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) =>
			min < max ? min + (int)(Next() % (uint)(max - min)) : min > max ? min - (int)(Next() % (uint)(min - max)) : min;
		public static Quaternion rotation
		{
			get
			{
				double u1 = value, u2 = value * 2 * Math.PI, u3 = value * 2 * Math.PI, a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];
		static LayerMask()
		{
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
			names[10] = "Level"; names[11] = "PlayObj"; names[14] = "Wall";
		}
		int mask;
		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
		public static int NameToLayer(string name) => Array.IndexOf(names, name);
	}

	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type t, Type t2) { }
	}

	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum Space { World = 0, Self = 1 }
	public enum CursorLockMode { None = 0, Locked = 1 }

	public enum KeyCode
	{
		Return = 13, Escape = 27, Space = 32,
		Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8,
		A = 97, B, C, D, E, F, G, I = 105, J, K, L, M, N, O, P, Q, S = 115, T, U, V, W, Y = 121,
		Keypad1 = 257, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, F11 = 292,
		LeftControl = 306, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1
	}

	public static class Debug
	{
		public static bool isDebugBuild { get; set; }
		public static void Log(object message) => Console.WriteLine(message == null ? "Null" : message.ToString());
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0, bool depthTest = true) { }
	}

	public static class Time
	{
		static float dt;
		public static float deltaTime => inFixedStep ? fixedDeltaTime : dt;
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		// Set by the host while FixedUpdate runs, so deltaTime reads fixedDeltaTime there as in the engine.
		internal static bool inFixedStep;

		/// <summary>
		/// Time moves only by the dt the host passes in, so realtimeSinceStartup follows that and
		/// not the wall clock as it does in Unity.
		/// </summary>
		internal static void Advance(float realDt)
		{
			unscaledDeltaTime = realDt; dt = realDt * timeScale;
			time += dt; realtimeSinceStartup += realDt; frameCount++;
		}
		internal static void Reset()
		{
			dt = unscaledDeltaTime = time = realtimeSinceStartup = 0;
			timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0; inFixedStep = false;
		}
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), cur = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; set; }

		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		public static void SetMouseButton(int b, bool down) => SetKey(KeyCode.Mouse0 + b, down);
		public static void SetAxis(string name, float v) => axes[name] = v;

		internal static void BeginFrame() { prev.Clear(); prev.UnionWith(cur); cur.Clear(); cur.UnionWith(held); }
		internal static void Reset() { held.Clear(); cur.Clear(); prev.Clear(); axes.Clear(); mousePosition = Vector3.zero; }

		public static bool GetKey(KeyCode k) => cur.Contains(k);
		public static bool GetKeyDown(KeyCode k) => cur.Contains(k) && !prev.Contains(k);
		public static bool GetKeyUp(KeyCode k) => !cur.Contains(k) && prev.Contains(k);
		public static bool GetKeyDown(string name) => GetKeyDown(Key(name.Replace(" ", "")));
		static KeyCode Key(string n) => Enum.TryParse(n, true, out KeyCode k) ? k : throw new ArgumentException("Input Key named: " + n + " is unknown");
		public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
		/// <summary>
		/// An axis gives whatever the host last set, with no smoothing, and an unknown name gives
		/// 0, unlike Unity, which reads axes from the Input Manager and throws for one not set up.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Prefs live only in memory for the process, unlike Unity, which writes PlayerPrefs to
		/// persistent storage.
		/// </summary>
		static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();
		public static int GetInt(string key, int def = 0) => prefs.TryGetValue(key, out int v) ? v : def;
		public static void SetInt(string key, int value) => prefs[key] = value;
		internal static void DeleteAll() => prefs.Clear();
	}

	public static class Screen
	{
		public static bool fullScreen { get; set; } = true;
		/// <summary>
		/// Width and height are settable fixed values here, while in Unity they are read-only and
		/// report the real window size.
		/// </summary>
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { }
	}
}
