using UnityEngine;
using System.Collections.Generic;

// The arc of a throw from a start pose under gravity: it stops at a hit on hitLayers, or bounces
// off it (losing the decrement share of its speed) until the bounce count is used up.
public class Trajectory {
	private RaycastHit lastHit;

	// resolution: points per tenth of a second; the arc is followed for at most 10 s.
	public List<Vector3> calc(Transform start, float strength, int bounces, int resolution, float decrement, Collider collider, LayerMask hitLayers) {
		List<Vector3> pts = new List<Vector3>();
		lastHit = new RaycastHit();
		Vector3 p = start.position, v = start.forward * strength, g = Physics.gravity;
		float dt = 0.1f / Mathf.Max(1, resolution), lift = collider != null ? collider.bounds.extents.y : 0f;
		int hits = 0;
		pts.Add(p);
		for(int i = 0; i < 100 * Mathf.Max(1, resolution); i++) {
			Vector3 next = p + v * dt + 0.5f * g * dt * dt;
			Vector3 step = next - p;
			RaycastHit h;
			if(step.magnitude > 0 && Physics.Raycast(p, step.normalized, out h, step.magnitude, hitLayers)) {
				lastHit = h;
				p = h.point + h.normal * Mathf.Max(lift, 0.01f);
				pts.Add(p);
				if(++hits > bounces)
					break;
				v += g * dt * (h.distance / step.magnitude);
				v = (v - 2 * Vector3.Dot(v, h.normal) * h.normal) * Mathf.Max(0f, 1f - decrement);
				continue;
			}
			v += g * dt;
			p = next;
			pts.Add(p);
		}
		return pts;
	}

	public RaycastHit getTarget() {
		return lastHit;
	}
}
