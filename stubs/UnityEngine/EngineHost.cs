// Stand-in for the Unity engine (UnityEngine): the player loop the host drives (EngineHost), Application and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> all = new();
		internal static readonly List<MonoBehaviour> behaviours = new();
		internal static readonly List<Coroutine> coroutines = new();
		internal static readonly List<Call> invokes = new();
		internal static readonly List<(Object obj, float at)> destroyQueue = new();
		internal static int deferWake, frame;
		internal static string pendingLevel;
		static float fixedAcc;
		internal class Call { public MonoBehaviour owner; public string method; public float at; }

		/// <summary>Builds the scene of this name (the host's scene code).</summary>
		public static Action<string> SceneLoader;
		/// <summary>Scene names by build index.</summary>
		public static List<string> SceneNames = new();
		/// <summary>While true, new GameObjects are prefab assets: not in the scene, no messages, only templates for Instantiate.</summary>
		public static bool PrefabMode;
		/// <summary>Exceptions thrown by scripts (logged and swallowed, as the engine does).</summary>
		public static readonly List<Exception> Errors = new();
		public static IEnumerable<GameObject> Objects => all.ToArray();

		/// <summary>Runs build with Awake/OnEnable held back, then wakes every object (as a scene load does).</summary>
		public static void Build(Action build)
		{
			deferWake++;
			try { build(); }
			finally { deferWake--; }
			if (deferWake == 0) foreach (var g in all.ToArray()) if (g.activeInHierarchy) g.Changed(true);
		}
		/// <summary>Loads a scene now: destroys every object, then builds it with SceneLoader.</summary>
		public static void LoadScene(string name)
		{
			pendingLevel = null;
			foreach (var g in all.ToArray()) if (g.transform.parent == null) Kill(g, false);
			Application.loadedLevelName = name;
			Application.loadedLevel = SceneNames.IndexOf(name);
			if (SceneLoader == null) throw new InvalidOperationException("EngineHost.SceneLoader is not set");
			Build(() => SceneLoader(name));
		}

		public static void Step(float dt)
		{
			Time.Advance(dt);
			Input.BeginFrame();
			frame++;
			foreach (var b in behaviours.ToArray()) Ready(b);
			fixedAcc += Time.deltaTime;
			float fdt = Time.fixedDeltaTime;
			while (fdt > 0 && fixedAcc >= fdt - 1e-5f)
			{
				fixedAcc -= fdt;
				Time.inFixedStep = true;
				try { Each("FixedUpdate"); Physics.Simulate(fdt); }
				finally { Time.inFixedStep = false; }
			}
			Each("Update");
			foreach (var c in invokes.ToArray())
			{
				if (!invokes.Contains(c) || Time.time < c.at) continue;
				if (c.owner.destroyed) { invokes.Remove(c); continue; }
				invokes.Remove(c);
				Message(c.owner, c.method, null);
			}
			foreach (var c in coroutines.ToArray())
			{
				if (c.done || !coroutines.Contains(c)) continue;
				bool go = c.wait switch
				{
					Coroutine inner => inner.done,
					WaitForEndOfFrame => false,
					WaitForSeconds => frame > c.frame && Time.time >= c.until,
					_ => frame > c.frame
				};
				if (go) Resume(c);
			}
			Each("LateUpdate");
			foreach (var c in coroutines.ToArray()) if (c.wait is WaitForEndOfFrame && !c.done && coroutines.Contains(c)) Resume(c);
			foreach (var d in destroyQueue.ToArray()) if (d.at <= Time.time) { destroyQueue.Remove(d); Kill(d.obj, false); }
			if (pendingLevel != null) LoadScene(pendingLevel);
		}

		/// <summary>Destroys every object and clears engine state (time, input, prefs, physics, random seed, resources).</summary>
		public static void Reset()
		{
			foreach (var g in all) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
			all.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); Errors.Clear();
			deferWake = 0; frame = 0; fixedAcc = 0; pendingLevel = null; PrefabMode = false;
			Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Physics.Reset();
			Random.Reset();
			Resources.assets.Clear();
			Application.loadedLevel = 0; Application.loadedLevelName = ""; Application.quitRequested = false; Application.isEditor = false;
		}

		static bool Ready(MonoBehaviour b)
		{
			if (!b.on || b.destroyed) return false;
			if (!b.started) { b.started = true; Message(b, "Start", null); }
			return b.on && !b.destroyed;
		}
		static void Each(string m)
		{
			foreach (var b in behaviours.ToArray()) if (Ready(b)) Message(b, m, null);
		}

		internal static void Resume(Coroutine c)
		{
			while (true)
			{
				var e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Report(x); more = false; c.stack.Clear(); }
				if (!more)
				{
					if (c.stack.Count > 0) c.stack.Pop();
					if (c.stack.Count > 0) continue;
					c.done = true;
					coroutines.Remove(c);
					foreach (var p in coroutines.ToArray()) if (p.wait == c && !p.done) Resume(p);
					return;
				}
				var y = e.Current;
				if (y is IEnumerator ie) { c.stack.Push(ie); continue; }
				c.wait = y;
				if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
				c.frame = frame;
				if (y is Coroutine inner && inner.done) continue;
				return;
			}
		}

		internal static void Kill(Object o, bool now)
		{
			if (o == null) return;
			if (o is GameObject g)
			{
				foreach (var ch in g.transform.children.ToArray()) Kill(ch.gameObject, now);
				foreach (var c in g.comps.ToArray()) if (!(c is Transform)) Kill(c, now);
				g.transform._parent?.children.Remove(g.transform);
				g.destroyed = g.transform.destroyed = true;
				all.Remove(g);
			}
			else if (o is Component c)
			{
				if (c is Transform) return;
				if (c is Behaviour b)
				{
					if (b.on) { b.on = false; if (b is MonoBehaviour) Message(b, "OnDisable", null); }
					if (b.awoken && b is MonoBehaviour) Message(b, "OnDestroy", null);
				}
				c.Detached();
				c.destroyed = true;
				c.go.comps.Remove(c);
				if (c is MonoBehaviour m) { behaviours.Remove(m); coroutines.RemoveAll(x => x.owner == m); invokes.RemoveAll(x => x.owner == m); }
			}
			else o.destroyed = true;
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new();
		/// <summary>Calls the named method (0 or 1 parameter) on target; true if it has one.</summary>
		internal static bool Message(object target, string name, object arg)
		{
			var t = target.GetType();
			if (!methods.TryGetValue((t, name), out var ms))
			{
				MethodInfo m0 = null, m1 = null;
				for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (var m in bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != name || m.IsGenericMethod) continue;
						int n = m.GetParameters().Length;
						if (n == 0) m0 ??= m; else if (n == 1) m1 ??= m;
					}
				methods[(t, name)] = ms = new[] { m0, m1 };
			}
			var mi = ms[1] != null && (arg == null ? ms[0] == null : ms[1].GetParameters()[0].ParameterType.IsInstanceOfType(arg)) ? ms[1] : ms[0];
			if (mi == null) return false;
			try
			{
				var r = mi.Invoke(target, mi == ms[1] ? new[] { arg } : null);
				if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException x) { Report(x.InnerException); }
			return true;
		}
		static void Report(Exception x)
		{
			Errors.Add(x);
			Console.WriteLine(x.GetType().Name + ": " + x.Message + "\n" + x.StackTrace);
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isEditor { get; set; }
		public static bool quitRequested { get; internal set; }
		static string dataPath;
		/// <summary>
		/// The path can be set and defaults to a folder under the system temp path, unlike Unity,
		/// where it is read-only and chosen per platform.
		/// </summary>
		public static string persistentDataPath
		{
			get { dataPath ??= Path.Combine(Path.GetTempPath(), "engine-standin-data"); Directory.CreateDirectory(dataPath); return dataPath; }
			set => dataPath = value;
		}
		public static void LoadLevel(string name) => EngineHost.pendingLevel = name;
		public static void LoadLevel(int index) => EngineHost.pendingLevel = EngineHost.SceneNames[index];
		/// <summary>
		/// Quit only sets quitRequested and the loop keeps running, unlike a Unity player, which
		/// shuts down.
		/// </summary>
		public static void Quit() => quitRequested = true;
		/// <summary>
		/// The body is empty, while Unity opens the address in the system browser.
		/// </summary>
		public static void OpenURL(string url) { }
		/// <summary>
		/// The file always gets the same fixed embedded bytes whatever the scene holds, unlike
		/// Unity, which saves a capture of the game view.
		/// </summary>
		public static void CaptureScreenshot(string filename)
		{
			var dir = Path.GetDirectoryName(Path.GetFullPath(filename));
			Directory.CreateDirectory(dir);
			File.WriteAllBytes(filename, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new();
		/// <summary>HOST: makes an asset loadable by path.</summary>
		public static void Register(string path, Object asset) => assets[path] = asset;
		/// <summary>
		/// Only assets registered through Register can be found, unlike Unity, which loads assets
		/// from the project's Resources folders.
		/// </summary>
		public static Object Load(string path) => assets.TryGetValue(path, out var a) ? a : null;
		/// <summary>
		/// The body is empty, so nothing is freed, while Unity unloads assets nothing references.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}
}
