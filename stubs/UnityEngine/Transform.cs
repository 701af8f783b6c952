// Stand-in for the Unity engine (UnityEngine): Transform hierarchy with local/world TRS poses.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == _parent) return;
			bool was = go.activeInHierarchy;
			Vector3 pos = position, sc = lossyScale; Quaternion rot = rotation;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
			}
			if (was != go.activeInHierarchy) go.Changed(!was);
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
		public void SetAsLastSibling() { if (_parent != null) { _parent.children.Remove(this); _parent.children.Add(this); } }
		public Transform Find(string n)
		{
			// Only direct children whose name matches exactly are found: a path such as "a/b"
			// finds nothing, unlike Unity, which follows the path down the hierarchy.
			foreach (var c in children) if (c.name == n) return c;
			return null;
		}

		public Vector3 position
		{
			get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
			set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent == null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right { get => rotation * Vector3.right; set => rotation = FromTo(Vector3.right, value); }
		public Vector3 up => rotation * Vector3.up;

		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		static Quaternion FromTo(Vector3 a, Vector3 b)
		{
			var axis = Vector3.Cross(a, b);
			float ang = Vector3.Angle(a, b);
			if (axis.sqrMagnitude < 1e-12f) axis = ang > 90 ? (Mathf.Abs(a.x) < 0.9f ? Vector3.Cross(a, Vector3.right) : Vector3.Cross(a, Vector3.up)) : Vector3.up;
			return Quaternion.AngleAxis(ang, axis.normalized);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			var q = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent == null ? q : _parent.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var q = Quaternion.Inverse(localRotation) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - localPosition);
			return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
		}
		public Vector3 TransformVector(Vector3 v)
		{
			var q = localRotation * Vector3.Scale(localScale, v);
			return _parent == null ? q : _parent.TransformVector(q);
		}
		public Vector3 InverseTransformVector(Vector3 v)
		{
			var q = Quaternion.Inverse(localRotation) * (_parent == null ? v : _parent.InverseTransformVector(v));
			return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self)
		{
			var q = Quaternion.Euler(x, y, z);
			if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) => LookAt(target.position);
		public void LookAt(Vector3 worldPosition)
		{
			var d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
	}
}
