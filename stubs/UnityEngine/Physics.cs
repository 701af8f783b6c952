// Stand-in for the Unity engine (UnityEngine): the physics step (gravity, forces, push-out, contact messages, joints) and ray queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2); // all but Ignore Raycast
		const float Eps = 1e-3f, Friction = 0.6f, MaxSpin = 7f;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		class Pair { public Collider a, b; public bool trig; public Vector3 point; }
		static Dictionary<long, Pair> pairs = new();
		static readonly int[] ignored = new int[32];

		internal static void Reset() { gravity = new Vector3(0, -9.81f, 0); pairs.Clear(); Array.Clear(ignored); }

		// The project's layer collision matrix: colliders on these two layers never meet.
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) { ignored[layer1] |= 1 << layer2; ignored[layer2] |= 1 << layer1; }
			else { ignored[layer1] &= ~(1 << layer2); ignored[layer2] &= ~(1 << layer1); }
		}

		static bool Dyn(Rigidbody r) => r != null && !r.isKinematic;
		static Vector3 Vel(Rigidbody r) => r != null ? r.velocity : Vector3.zero;

		internal static void Simulate(float dt)
		{
			var bodies = new List<Rigidbody>(); var joints = new List<Joint>(); var cols = new List<Collider>();
			foreach (var g in EngineHost.Objects)
				if (g.activeInHierarchy)
					foreach (var c in g.GetComponents<Component>())
						if (c is Rigidbody r) bodies.Add(r);
						else if (c is Joint j) joints.Add(j);
						else if (c is Collider k && k.enabled) cols.Add(k);
			foreach (var rb in bodies)
			{
				var t = rb.transform;
				if (rb.moving) { t.position = rb.movePos; rb.moving = false; }
				if (!rb.isKinematic)
				{
					var v = rb.velocity + rb.acc * dt + rb.dv;
					if (rb.useGravity) v += gravity * dt;
					rb.velocity = v;
					t.position += rb.velocity * dt;
					if (!rb.freezeRotation)
					{
						var w = (rb.angularVelocity + rb.tacc * dt + rb.tdv) * Mathf.Clamp01(1 - rb.angularDrag * dt);
						float m = w.magnitude;
						if (m > MaxSpin) { w *= MaxSpin / m; m = MaxSpin; }
						rb.angularVelocity = w;
						if (m > 1e-6f) t.rotation = Quaternion.AngleAxis(m * dt * Mathf.Rad2Deg, w / m) * t.rotation;
					}
				}
				rb.acc = rb.dv = rb.tacc = rb.tdv = Vector3.zero;
			}
			var linked = new HashSet<(Rigidbody, Rigidbody)>();
			foreach (var j in joints) { Hold(j, dt); var r = j.GetComponent<Rigidbody>(); if (!j.broken && r != null && j.connectedBody != null) { linked.Add((r, j.connectedBody)); linked.Add((j.connectedBody, r)); } }

			int n = cols.Count;
			var mn = new Vector3[n]; var mx = new Vector3[n]; var rbs = new Rigidbody[n]; var idx = new int[n];
			// Every collider takes part only as its world-axis bounding box, here and in Raycast,
			// so a rotated box or a capsule meets others over its whole bounds, unlike Unity,
			// which tests the real shape.
			for (int i = 0; i < n; i++) { var b = cols[i].bounds; mn[i] = b.min; mx[i] = b.max; rbs[i] = cols[i].attachedRigidbody; idx[i] = i; }
			Array.Sort(idx, (p, q) => mn[p].x.CompareTo(mn[q].x));
			var cur = new Dictionary<long, Pair>(); var solid = new List<(int, int)>();
			for (int a = 0; a < n; a++)
				for (int b = a + 1; b < n && mn[idx[b]].x <= mx[idx[a]].x + Eps; b++)
				{
					int i = idx[a], j = idx[b];
					Rigidbody ri = rbs[i], rj = rbs[j];
					if (ReferenceEquals(ri, rj) || (ignored[cols[i].gameObject.layer] & (1 << cols[j].gameObject.layer)) != 0 || mn[i].y > mx[j].y + Eps || mn[j].y > mx[i].y + Eps || mn[i].z > mx[j].z + Eps || mn[j].z > mx[i].z + Eps) continue;
					bool trig = cols[i].isTrigger || cols[j].isTrigger;
					// Trigger pairs get past this check even when neither collider has a
					// Rigidbody, so trigger messages go out between two static colliders, unlike
					// Unity, which sends them only when one side has a Rigidbody.
					if (!trig && (!Dyn(ri) && !Dyn(rj) || linked.Contains((ri, rj)))) continue;
					Vector3 lo = Vector3.Max(mn[i], mn[j]), hi = Vector3.Min(mx[i], mx[j]);
					var c1 = cols[i]; var c2 = cols[j];
					// The contact point is the centre of the overlap box, not where the shapes
					// touch as Unity reports it.
					cur[Key(c1, c2)] = new Pair { a = c1, b = c2, trig = trig, point = (lo + hi) * 0.5f };
					if (!trig) solid.Add((i, j));
				}
			var shift = new Dictionary<Rigidbody, Vector3>();
			Vector3 S(Rigidbody r) => r != null && shift.TryGetValue(r, out var s) ? s : Vector3.zero;
			foreach (var (i, j) in solid)
			{
				Rigidbody ri = rbs[i], rj = rbs[j];
				Vector3 si = S(ri), sj = S(rj), lo = Vector3.Max(mn[i] + si, mn[j] + sj), hi = Vector3.Min(mx[i] + si, mx[j] + sj);
				int ax = 0; for (int k = 1; k < 3; k++) if (hi[k] - lo[k] < hi[ax] - lo[ax]) ax = k;
				if (hi[ax] - lo[ax] <= 0) continue;
				Vector3 vi = Vel(ri), vj = Vel(rj), nrm = Vector3.zero;
				nrm[ax] = mn[i][ax] + mx[i][ax] + 2 * (si[ax] - vi[ax] * dt) < mn[j][ax] + mx[j][ax] + 2 * (sj[ax] - vj[ax] * dt) ? -1 : 1;
				if (ax == 1)
				{
					// A body whose centre of mass lies past the top face of what it rests on gets no hold there:
					// it sinks past that edge until the side pushes it off, as a body tips off an edge
					int u = nrm.y > 0 ? i : j, l = u == i ? j : i;
					Rigidbody ru = rbs[u];
					if (Dyn(ru))
					{
						Vector3 c = ru.transform.TransformPoint(ru.centerOfMass) + (u == i ? si - sj : sj - si);
						if (c.x < mn[l].x || c.x > mx[l].x || c.z < mn[l].z || c.z > mx[l].z) continue;
					}
				}
				float pen = nrm[ax] > 0 ? mx[j][ax] + sj[ax] - mn[i][ax] - si[ax] : mx[i][ax] + si[ax] - mn[j][ax] - sj[ax];
				float wi = Dyn(ri) ? 1 / ri.mass : 0, wj = Dyn(rj) ? 1 / rj.mass : 0, w = wi + wj;
				if (wi > 0) shift[ri] = si + nrm * (pen * wi / w);
				if (wj > 0) shift[rj] = sj - nrm * (pen * wj / w);
				float rel = Vector3.Dot(vi - vj, nrm);
				if (rel >= 0) continue;
				float imp = -rel / w;
				if (wi > 0) { ri.velocity = vi + nrm * (imp * wi); Rub(ri, vj, nrm, imp * wi); }
				if (wj > 0) { rj.velocity = vj - nrm * (imp * wj); Rub(rj, vi, nrm, imp * wj); }
			}
			foreach (var kv in shift) kv.Key.transform.position += kv.Value;

			var prev = pairs; pairs = cur;
			foreach (var kv in cur) Notify(kv.Value, prev.ContainsKey(kv.Key) ? "Stay" : "Enter");
			foreach (var kv in prev) if (!cur.ContainsKey(kv.Key)) Notify(kv.Value, "Exit");
		}

		static long Key(Collider a, Collider b)
		{
			long x = (uint)a.GetInstanceID(), y = (uint)b.GetInstanceID();
			return x < y ? x << 32 | y : y << 32 | x;
		}

		static void Rub(Rigidbody r, Vector3 vo, Vector3 nrm, float dvn)
		{
			var vt = r.velocity - vo; vt -= nrm * Vector3.Dot(vt, nrm);
			float m = vt.magnitude, f = m < 1e-6f ? 0 : Math.Max(0, 1 - Friction * dvn / m);
			r.velocity -= vt * (1 - f);
			r.angularVelocity *= f;
		}

		static void Hold(Joint j, float dt)
		{
			Rigidbody rb = j.GetComponent<Rigidbody>(), cb = j.connectedBody;
			if (j.broken || rb == null || cb == null || rb.isKinematic) return;
			if (!ReferenceEquals(j.seen, cb))
			{
				j.seen = cb;
				if (j.autoConfigureConnectedAnchor) j.connectedAnchor = cb.transform.InverseTransformPoint(rb.transform.TransformPoint(j.anchor));
			}
			var d = cb.transform.TransformPoint(j.connectedAnchor) - rb.transform.TransformPoint(j.anchor);
			if (j is SpringJoint s)
			{
				float m = d.magnitude;
				if (m <= s.maxDistance) return;
				d *= (m - s.maxDistance) / m;
			}
			// The break force is estimated from mass and relative speed over one step, not taken
			// from the solver's joint force as in Unity.
			float force = rb.mass * (cb.velocity - rb.velocity).magnitude / dt;
			if (force > j.breakForce)
			{
				j.broken = true;
				j.gameObject.Send("OnJointBreak", force);
				Object.Destroy(j);
				return;
			}
			rb.velocity = cb.velocity;
			rb.transform.position += d;
		}

		static void Notify(Pair p, string phase)
		{
			if (p.trig)
			{
				Send(p.a, "OnTrigger" + phase, p.b);
				Send(p.b, "OnTrigger" + phase, p.a);
				return;
			}
			Send(p.a, "OnCollision" + phase, Hit(p.b, p.point, phase));
			Send(p.b, "OnCollision" + phase, Hit(p.a, p.point, phase));
		}

		static Collision Hit(Collider other, Vector3 point, string phase) => new Collision
		{
			collider = other, rigidbody = other.attachedRigidbody,
			contacts = phase == "Exit" ? new ContactPoint[0] : new[] { new ContactPoint { point = point } }
		};

		static void Send(Collider c, string msg, object arg)
		{
			if (c.destroyed || c.gameObject == null || !c.gameObject.activeInHierarchy) return;
			c.gameObject.Send(msg, arg);
			var r = c.attachedRigidbody;
			if (r != null && r.gameObject != c.gameObject) r.gameObject.Send(msg, arg);
		}

		static List<Collider> Live()
		{
			var l = new List<Collider>();
			foreach (var g in EngineHost.Objects)
				if (g.activeInHierarchy)
					foreach (var c in g.GetComponents<Collider>()) if (c.enabled) l.Add(c);
			return l;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var d = direction.normalized; hitInfo = default; bool found = false;
			if (d == Vector3.zero) return false;
			foreach (var c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				var b = c.bounds; Vector3 lo = b.min, hi = b.max, nrm = Vector3.zero;
				float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity; bool miss = false;
				for (int k = 0; k < 3 && !miss; k++)
				{
					if (Math.Abs(d[k]) < 1e-9f) { miss = origin[k] < lo[k] || origin[k] > hi[k]; continue; }
					float a = (lo[k] - origin[k]) / d[k], e = (hi[k] - origin[k]) / d[k];
					if (a > e) (a, e) = (e, a);
					if (a > t0) { t0 = a; nrm = Vector3.zero; nrm[k] = d[k] > 0 ? -1 : 1; }
					t1 = Math.Min(t1, e);
				}
				if (miss || t0 > t1 || t0 < 0 || t0 > maxDistance || (found && t0 >= hitInfo.distance)) continue;
				found = true;
				hitInfo = new RaycastHit { point = origin + d * t0, normal = nrm, distance = t0, collider = c };
			}
			return found;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(origin, direction, out _, maxDistance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) => Raycast(start, end - start, out _, (end - start).magnitude, layerMask);
	}
}
