// Stand-in for the Unity engine (UnityEngine): Object base with null-on-destroy, Instantiate (serialized-field copy) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string _name = "";
		public virtual string name { get => _name; set => _name = value; }
		public int GetInstanceID() => id;
		public override string ToString() => name + " (" + GetType().Name + ")";
		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) { bool x = Dead(a), y = Dead(b); return x || y ? x && y : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => id;

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);
		public static void Destroy(Object obj, float t = 0f) { if (!Dead(obj)) EngineHost.destroyQueue.Add((obj, Time.time + t)); }

		static Object Clone(Object o, Vector3? pos, Quaternion? rot)
		{
			if (Dead(o)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			var go = o as GameObject ?? (o as Component)?.gameObject;
			if (go == null)
			{
				var c = (Object)Activator.CreateInstance(o.GetType(), true);
				map[o] = c;
				CopyFields(o, c, map, 0);
				c.name = o.name + "(Clone)";
				if (c is ScriptableObject) { EngineHost.Message(c, "Awake", null); EngineHost.Message(c, "OnEnable", null); }
				return c;
			}
			var root = CloneGO(go, map);
			foreach (var kv in map) if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map, 0);
			root.name = go.name + "(Clone)";
			root.transform.localPosition = pos ?? go.transform.position;
			root.transform.localRotation = rot ?? go.transform.rotation;
			if (root.activeInHierarchy) root.Changed(true);
			return map[o];
		}

		static GameObject CloneGO(GameObject s, Dictionary<Object, Object> map)
		{
			var d = new GameObject(s.name) { tag = s.tag, layer = s.layer };
			d.self = s.self;
			map[s] = d; map[s.transform] = d.transform;
			Transform st = s.transform, dt = d.transform;
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			foreach (var c in s.comps)
				if (!(c is Transform)) map[c] = d.Add(c.GetType(), false);
			foreach (var ch in st.children.ToArray()) CloneGO(ch.gameObject, map).transform.SetParent(dt, false);
			return d;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new();
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var r)) return r;
			var l = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				bool builtin = t.Namespace == "UnityEngine" && t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (builtin || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Ser(f.FieldType)) l.Add(f);
			}
			return fieldCache[type] = l.ToArray();
		}

		static bool Ser(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface || t.IsAbstract) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && Ser(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Ser(t.GetGenericArguments()[0]);
			// Any struct is copied here, but Unity's serializer skips custom structs not marked
			// [Serializable], so such a field keeps the original's value in the clone rather than
			// the clone's own.
			return t.IsValueType || (t.IsSerializable && !t.IsGenericType && !typeof(IEnumerable).IsAssignableFrom(t));
		}

		static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth)
		{
			foreach (var f in Fields(s.GetType())) f.SetValue(d, CopyVal(f.GetValue(s), map, depth));
		}

		static object CopyVal(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
			if (depth > 8) return null;
			if (v is Array a)
			{
				var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyVal(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (v is IList list)
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in list) n.Add(CopyVal(e, map, depth + 1));
				return n;
			}
			var t = v.GetType();
			var r = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, r, map, depth + 1);
			return r;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(string className)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] ts;
				try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types; }
				foreach (var t in ts)
					if (t != null && t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract) return CreateInstance(t);
			}
			Debug.Log("Instance of " + className + " couldn't be created because there is no script with that name.");
			return null;
		}
		public static ScriptableObject CreateInstance(Type type)
		{
			var s = (ScriptableObject)Activator.CreateInstance(type, true);
			EngineHost.Message(s, "Awake", null);
			EngineHost.Message(s, "OnEnable", null);
			return s;
		}
	}
}
