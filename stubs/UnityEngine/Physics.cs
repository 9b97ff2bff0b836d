// Stand-in for Unity's physics, plain: axis-aligned boxes (rotation ignored), bodies that move by
// their velocity and fall to the ground at y = 0, trigger messages and rays; and the camera's
// screen rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>The box's corners in the world.</summary>
		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 scale = transform.lossyScale;
			Vector3 mid = transform.position + Vector3.Scale(center, scale);
			Vector3 s = Vector3.Scale(size, scale) / 2;
			Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			min = mid - half;
			max = mid + half;
		}
	}

	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component
	{
		public float mass = 1, angularDrag;
		public bool useGravity = true, isKinematic;
		public Vector3 velocity;

		/// <summary>
		/// This stub ignores the mode and adds force / mass to the velocity at once. In Unity,
		/// ForceMode.Force acts over the physics step instead.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { velocity += force / mass; }
		/// <summary>Kept only: bodies don't turn here.</summary>
		public void AddTorque(Vector3 torque, ForceMode mode) { }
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
	}

	public static class Physics
	{
		internal static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		static List<BoxCollider> Colliders()
		{
			return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<BoxCollider>().Where(c => c.enabled).ToList();
		}

		/// <summary>Moves the bodies, then sends OnTriggerEnter and OnTriggerExit to both sides of each trigger pair that met or parted.</summary>
		internal static void Step()
		{
			foreach (Rigidbody rb in Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>().ToList()) {
				if (rb.isKinematic) continue;
				if (rb.useGravity) rb.velocity.y -= 9.81f * Time.deltaTime;
				Vector3 p = rb.transform.position + rb.velocity * Time.deltaTime;
				if (rb.useGravity && p.y < 0) { p.y = 0; rb.velocity.y = 0; }
				rb.transform.position = p;
			}
			List<BoxCollider> all = Colliders();
			Vector3[] min = new Vector3[all.Count], max = new Vector3[all.Count];
			for (int i = 0; i < all.Count; i++) all[i].Bounds(out min[i], out max[i]);
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					BoxCollider a = all[i], b = all[j];
					// Unity raises trigger messages only if one of the pair has a Rigidbody. This
					// stub needs no Rigidbody on either collider.
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(min[i], max[i], min[j], max[j])) now.Add(a.id < b.id ? (a, b) : (b, a));
				}
			}
			foreach ((BoxCollider a, BoxCollider b) in now.Except(touching).ToList()) { Engine.Send(a.gameObject, "OnTriggerEnter", b); Engine.Send(b.gameObject, "OnTriggerEnter", a); }
			foreach ((BoxCollider a, BoxCollider b) in touching.Except(now).ToList()) { Engine.Send(a.gameObject, "OnTriggerExit", b); Engine.Send(b.gameObject, "OnTriggerExit", a); }
			touching = now;
		}

		static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
		{
			for (int k = 0; k < 3; k++) if (amax[k] < bmin[k] || bmax[k] < amin[k]) return false;
			return true;
		}

		/// <summary>The nearest box that the ray meets.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach (BoxCollider c in Colliders()) {
				Vector3 min, max;
				c.Bounds(out min, out max);
				float near = 0, far = float.MaxValue;
				for (int k = 0; k < 3 && near <= far; k++) {
					if (Math.Abs(direction[k]) < 1e-6f) {
						if (origin[k] < min[k] || origin[k] > max[k]) far = -1;
						continue;
					}
					float t1 = (min[k] - origin[k]) / direction[k], t2 = (max[k] - origin[k]) / direction[k];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				// A box that contains the origin gives near = 0, so it counts as a hit at distance
				// 0. Unity's Raycast skips colliders that the ray starts inside.
				if (near <= far && near < hitInfo.distance) {
					hitInfo.collider = c;
					hitInfo.distance = near;
				}
			}
			return hitInfo.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>The camera of the active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get {
				GameObject[] cams = GameObject.FindGameObjectsWithTag("MainCamera");
				return cams.Length > 0 ? cams[0].GetComponent<Camera>() : null;
			}
		}

		/// <summary>From the camera through the screen point, with a 60° vertical field of view.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float tan = (float)Math.Tan(Math.PI / 6);
			Vector3 d = new Vector3((2 * position.x / Screen.width - 1) * tan * Screen.width / Screen.height, (2 * position.y / Screen.height - 1) * tan, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}
}
