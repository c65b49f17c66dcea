// Stand-in for the engine's physics (UnityEngine), not the engine: box colliders with world-aligned
// bounds, rigidbodies that only hold their settings (no solver), ray casts against boxes, and trigger
// messages: each frame the frame loop calls Physics.UpdateTriggers, which compares the overlaps of
// enabled boxes on active objects (at least one of the pair a trigger) with the last frame's and sends
// OnTriggerEnter / OnTriggerExit(Collider other) to both objects. A pair that ends because a box was
// disabled, deactivated or destroyed gets its exit too (sent to the objects still alive).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Behaviour
	{
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		// The world-aligned box around the eight corners of the (scaled, rotated) box.
		public override Bounds bounds
		{
			get
			{
				Vector3 lo = Vector3.zero, hi = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint(Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
					lo = i == 0 ? p : Vector3.Min(lo, p);
					hi = i == 0 ? p : Vector3.Max(hi, p);
				}
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}
	}

	[System.Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();

		static List<BoxCollider> LiveBoxes()
		{
			List<BoxCollider> boxes = new List<BoxCollider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				BoxCollider b = (BoxCollider)o;
				if (b.enabled) boxes.Add(b);
			}
			return boxes;
		}

		// Every enabled box the ray enters within maxDistance, nearest first (a box holding the
		// origin is not hit).
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (BoxCollider b in LiveBoxes())
			{
				Bounds bb = b.bounds;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				bool miss = false;
				for (int a = 0; a < 3 && !miss; a++)
				{
					float o = a == 0 ? ray.origin.x : a == 1 ? ray.origin.y : ray.origin.z;
					float d = a == 0 ? ray.direction.x : a == 1 ? ray.direction.y : ray.direction.z;
					float lo = a == 0 ? bb.min.x : a == 1 ? bb.min.y : bb.min.z;
					float hi = a == 0 ? bb.max.x : a == 1 ? bb.max.y : bb.max.z;
					if (d == 0f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				if (miss || near > far || near < 0f || near > maxDistance) continue;
				RaycastHit h = new RaycastHit();
				h.collider = b;
				h.distance = near;
				hits.Add(h);
			}
			hits.Sort((p, q) => p.distance.CompareTo(q.distance));
			return hits.ToArray();
		}

		internal static void UpdateTriggers()
		{
			List<BoxCollider> boxes = LiveBoxes();
			Bounds[] bounds = new Bounds[boxes.Count];
			for (int i = 0; i < boxes.Count; i++) bounds[i] = boxes[i].bounds;

			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < boxes.Count; i++)
			{
				Vector3 alo = bounds[i].min, ahi = bounds[i].max;
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
					// Boxes that only touch side by side do not overlap; flat boxes in one plane do.
					Vector3 blo = bounds[j].min, bhi = bounds[j].max;
					if (alo.x < bhi.x && blo.x < ahi.x && alo.y < bhi.y && blo.y < ahi.y && alo.z <= bhi.z && blo.z <= ahi.z)
						now[Key(a, b)] = new Collider[] { a, b };
				}
			}

			Dictionary<long, Collider[]> before = touching;
			touching = now;
			foreach (KeyValuePair<long, Collider[]> p in before)
				if (!now.ContainsKey(p.Key)) Notify(p.Value, "OnTriggerExit");
			foreach (KeyValuePair<long, Collider[]> p in now)
				if (!before.ContainsKey(p.Key)) Notify(p.Value, "OnTriggerEnter");
		}

		static long Key(Collider a, Collider b)
		{
			int i = a.GetInstanceID(), j = b.GetInstanceID();
			return i < j ? ((long)i << 32) | (uint)j : ((long)j << 32) | (uint)i;
		}

		static void Notify(Collider[] pair, string message)
		{
			for (int k = 0; k < 2; k++)
				if (pair[k] != null)
					pair[k].gameObject.SendMessage(message, pair[1 - k], SendMessageOptions.DontRequireReceiver);
		}

		// Called by EngineHost.Reset: forgets the overlaps and the other parts' settings.
		internal static void ResetState()
		{
			touching.Clear();
			Input.ResetState();
			Screen.ResetState();
			QualitySettings.ResetState();
		}
	}
}
