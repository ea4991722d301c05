// Stand-in for the game engine's 2D physics (UnityEngine): axis-aligned box colliders, moving bodies, trigger contacts and ray casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 size = new Vector2 (1, 1);
		public Vector2 offset;

		internal bool Active => !destroyed && enabled && gameObject.activeInHierarchy;

		internal Rect Box {
			get {
				Vector3 s = transform.lossyScale, p = transform.position;
				float w = Math.Abs (size.x * s.x), h = Math.Abs (size.y * s.y);
				return new Rect (p.x + offset.x * s.x - w / 2, p.y + offset.y * s.y - h / 2, w, h);
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Vector2 normal;
		public float distance;

		public static implicit operator bool (RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)> ();

		static bool Overlap (Rect a, Rect b) => a.xMin < b.xMax && b.xMin < a.xMax && a.yMin < b.yMax && b.yMin < a.yMax;

		internal static void Step (float dt)
		{
			foreach (var body in Host.FindAll<Rigidbody2D> ())
				if (!body.destroyed && body.gameObject.activeInHierarchy)
					body.transform.position += (Vector3)(body.velocity * dt);
			var colliders = Host.FindAll<Collider2D> ().Where (c => c.Active).ToList ();
			bool[] moves = colliders.Select (c => c.GetComponent<Rigidbody2D> () != null).ToArray ();
			var now = new HashSet<(Collider2D, Collider2D)> ();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders [i], b = colliders [j];
					if (!moves [i] && !moves [j])
						continue;
					// Solid colliders overlap and also fire OnTriggerEnter2D, since isTrigger is
					// never read; Unity makes them collide and sends collision messages.
					if (Overlap (a.Box, b.Box))
						now.Add ((a, b));
				}
			foreach (var (a, b) in now)
				if (!touching.Contains ((a, b))) {
					Enter (a, b);
					Enter (b, a);
				}
			touching = now;
		}

		static void Enter (Collider2D self, Collider2D other)
		{
			if (self.destroyed || !self.gameObject.activeInHierarchy)
				return;
			foreach (var c in self.gameObject.components.ToList ())
				if (c is MonoBehaviour mb && mb.enabled)
					mb.Call ("OnTriggerEnter2D", other);
		}

		/// <summary>The nearest active collider on a layer in the mask, not holding the origin, that the ray meets within the distance.</summary>
		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var best = new RaycastHit2D { distance = float.MaxValue };
			Vector2 d = direction.normalized;
			foreach (var c in Host.FindAll<Collider2D> ()) {
				if (!c.Active || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Rect r = c.Box;
				// Unity by default reports a collider that holds the origin, at distance zero.
				if (origin.x > r.xMin && origin.x < r.xMax && origin.y > r.yMin && origin.y < r.yMax)
					continue;
				float tx = Enter (origin.x, d.x, r.xMin, r.xMax, out float nx);
				float ty = Enter (origin.y, d.y, r.yMin, r.yMax, out float ny);
				float tOut = Math.Min (Exit (origin.x, d.x, r.xMin, r.xMax), Exit (origin.y, d.y, r.yMin, r.yMax));
				float t = Math.Max (tx, ty);
				if (t < 0 || t > tOut || t > distance || t >= best.distance)
					continue;
				best = new RaycastHit2D {
					collider = c,
					distance = t,
					point = origin + d * t,
					normal = tx >= ty ? new Vector2 (nx, 0) : new Vector2 (0, ny)
				};
			}
			return best.collider == null ? new RaycastHit2D () : best;
		}

		static float Enter (float o, float d, float min, float max, out float normal)
		{
			normal = d > 0 ? -1 : 1;
			if (Math.Abs (d) < 1e-6f)
				return o >= min && o <= max ? float.MinValue : float.MaxValue;
			return ((d > 0 ? min : max) - o) / d;
		}

		static float Exit (float o, float d, float min, float max)
		{
			if (Math.Abs (d) < 1e-6f)
				return o >= min && o <= max ? float.MaxValue : float.MinValue;
			return ((d > 0 ? max : min) - o) / d;
		}
	}
}
