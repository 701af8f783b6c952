// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour, MonoBehaviour, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new();
		internal bool self = true, asset;
		public Transform transform { get; }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform { go = this };
			comps.Add(transform);
			asset = EngineHost.PrefabMode;
			if (!asset) EngineHost.all.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		public bool activeSelf => self;
		public bool activeInHierarchy => self && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			if (was != activeInHierarchy) Changed(!was);
		}
		internal void Changed(bool on)
		{
			foreach (var c in comps.ToArray()) if (c is Behaviour b) { if (on) b.Wake(); else b.Sleep(); }
			foreach (var ch in transform.children.ToArray()) if (ch.gameObject.self) ch.gameObject.Changed(on);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		/// <summary>
		/// RequireComponent attributes are not read, so required components are never added, unlike
		/// Unity, which adds them along with the new component.
		/// </summary>
		public Component AddComponent(Type type) => Add(type, true);
		internal Component Add(Type type, bool wake)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour m && !asset) EngineHost.behaviours.Add(m);
			c.Attached();
			if (wake && c is Behaviour b && activeInHierarchy) b.Wake();
			return c;
		}

		public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T t) l.Add(t); return l.ToArray(); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			var c = GetComponent(type);
			if (c != null) return c;
			foreach (var ch in transform.children) if ((c = ch.gameObject.GetComponentInChildren(type, includeInactive)) != null) return c;
			return null;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(l, includeInactive); return l.ToArray(); }
		void Collect<T>(List<T> l, bool inactive)
		{
			if (!inactive && !activeInHierarchy) return;
			foreach (var c in comps) if (c is T t) l.Add(t);
			foreach (var ch in transform.children) ch.gameObject.Collect(l, inactive);
		}
		public bool CompareTag(string t) => tag == t;

		// The engine's SendMessage (no receiver needed), as physics sends its messages.
		internal void Send(string methodName, object value)
		{
			foreach (var c in comps.ToArray()) if (c is MonoBehaviour && !c.destroyed) EngineHost.Message(c, methodName, value);
		}

		/// <summary>
		/// The name must equal an active object's name exactly, unlike Unity, where a name
		/// containing '/' is followed as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			foreach (var g in EngineHost.all) if (g.activeInHierarchy && g.name == name) return g;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go?.name; set { if (go != null) go.name = value; } }
		internal virtual void Attached() { }
		internal virtual void Detached() { }
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public bool CompareTag(string t) => go.tag == t;
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken, on, started;
		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (value) Wake(); else if (on) { on = false; Msg("OnDisable"); }
			}
		}
		void Msg(string m) { if (this is MonoBehaviour) EngineHost.Message(this, m, null); }
		internal void Wake()
		{
			if (destroyed || EngineHost.deferWake > 0 || !go.activeInHierarchy) return;
			if (!awoken) { awoken = true; Msg("Awake"); }
			if (_enabled && !on && !destroyed && go.activeInHierarchy) { on = true; Msg("OnEnable"); }
		}
		internal void Sleep()
		{
			if (on) { on = false; Msg("OnDisable"); }
			EngineHost.coroutines.RemoveAll(c => c.owner == this);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this };
			if (!go.activeInHierarchy) { Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return c; }
			c.stack.Push(routine);
			EngineHost.coroutines.Add(c);
			EngineHost.Resume(c);
			return c;
		}
		public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new EngineHost.Call { owner = this, method = methodName, at = Time.time + time });
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new();
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
	}
	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame { }
}
