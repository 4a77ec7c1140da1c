// A stand-in for Unity's engine, written from what this project calls: colliders, raycasts, triggers, bodies and navigation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger = false;

		internal abstract Vector3 HalfSize { get; }
		internal abstract Vector3 Center { get; }

		// Axis-aligned, scaled by the object's scale, rotation ignored
		internal void GetBox(out Vector3 min, out Vector3 max)
		{
			Vector3 scale = transform.lossyScale;
			Vector3 center = transform.position + Vector3.Scale(scale, Center);
			Vector3 half = Vector3.Scale(new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)), HalfSize);
			min = center - half;
			max = center + half;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = new Vector3(1, 1, 1);

		internal override Vector3 HalfSize { get { return size / 2; } }
		internal override Vector3 Center { get { return center; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float height = 2;
		public float radius = 0.5f;

		/// <summary>
		/// A capsule is tested as a box standing upright on the Y axis, whereas Unity tests the
		/// rounded shape along its chosen direction.
		/// </summary>
		internal override Vector3 HalfSize { get { return new Vector3(radius, Math.Max(height / 2, radius), radius); } }
		internal override Vector3 Center { get { return center; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public Vector3 angularVelocity = Vector3.zero;
		public bool isKinematic = false;
		public bool useGravity = true;
		public bool freezeRotation = false;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void MoveRotation(Quaternion rotation)
		{
			// The rotation changes at once here, while Unity applies it at the next physics step.
			this.rotation = rotation;
		}

		// Mass 1, over one fixed step
		public void AddForce(Vector3 force)
		{
			velocity += force * Time.fixedDeltaTime;
		}
	}

	public static class Physics
	{
		static HashSet<string> touching = new HashSet<string>();
		static Dictionary<Collider, int> ids = new Dictionary<Collider, int>(ReferenceEqualityComparer.Instance);

		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			// With no mask given, every layer can be hit here, while Unity's overload uses the
			// default raycast layers, which leave out the Ignore Raycast layer.
			return Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, ~0);
		}

		// The nearest enabled collider, triggers included; one that the ray starts inside is not hit
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			bool found = false;
			foreach (Collider collider in Colliders())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
				Vector3 min;
				Vector3 max;
				collider.GetBox(out min, out max);
				float enter = float.NegativeInfinity;
				float exit = float.PositiveInfinity;
				int axis = -1;
				bool missed = false;
				for (int i = 0; i < 3; i++)
				{
					float o = Get(origin, i);
					float v = Get(d, i);
					if (Math.Abs(v) < 1e-8f)
					{
						if (o < Get(min, i) || o > Get(max, i)) missed = true;
						continue;
					}
					float t0 = (Get(min, i) - o) / v;
					float t1 = (Get(max, i) - o) / v;
					if (t0 > t1)
					{
						float swap = t0;
						t0 = t1;
						t1 = swap;
					}
					if (t0 > enter)
					{
						enter = t0;
						axis = i;
					}
					exit = Math.Min(exit, t1);
				}
				if (missed || axis < 0 || enter < 0 || enter > exit || enter > maxDistance) continue;
				if (found && enter >= hit.distance) continue;
				found = true;
				hit.distance = enter;
				hit.point = origin + d * enter;
				hit.normal = Vector3.zero;
				if (axis == 0) hit.normal.x = -Math.Sign(d.x);
				if (axis == 1) hit.normal.y = -Math.Sign(d.y);
				if (axis == 2) hit.normal.z = -Math.Sign(d.z);
				hit.collider = collider;
			}
			return found;
		}

		static float Get(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : (axis == 1 ? v.y : v.z);
		}

		static List<Collider> Colliders()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Collider collider in go.GetComponents<Collider>())
				{
					if (collider.enabled) colliders.Add(collider);
				}
			}
			return colliders;
		}

		// Moves the bodies, then sends OnTriggerEnter to pairs that began to overlap
		internal static void Step()
		{
			float step = Time.fixedDeltaTime;
			foreach (GameObject go in Engine.objects)
			{
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body == null || body.isKinematic || !go.activeInHierarchy) continue;
				if (body.useGravity) body.velocity += new Vector3(0, -9.81f, 0) * step;
				// Bodies pass through each other: no collisions are resolved, and angular
				// velocity, drag and freezeRotation have no effect.
				body.transform.position += body.velocity * step;
			}

			List<Collider> colliders = Colliders();
			HashSet<string> now = new HashSet<string>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i];
					Collider b = colliders[j];
					// Unlike Unity, no Rigidbody is needed on either collider for the pair to
					// trigger, and no OnTriggerStay or OnTriggerExit is ever sent.
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !Overlap(a, b)) continue;
					string pair = Id(a) + "-" + Id(b);
					now.Add(pair);
					if (touching.Contains(pair)) continue;
					SendTrigger(a, b);
					SendTrigger(b, a);
				}
			}
			touching = now;
		}

		static int Id(Collider collider)
		{
			int id;
			if (!ids.TryGetValue(collider, out id))
			{
				id = ids.Count;
				ids[collider] = id;
			}
			return id;
		}

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 aMin, aMax, bMin, bMax;
			a.GetBox(out aMin, out aMax);
			b.GetBox(out bMin, out bMax);
			return aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y && aMin.z <= bMax.z && bMin.z <= aMax.z;
		}

		// To every behaviour that woke, disabled ones too
		static void SendTrigger(Collider to, Collider other)
		{
			foreach (MonoBehaviour behaviour in to.gameObject.GetComponents<MonoBehaviour>())
			{
				if (behaviour.awoken) Engine.Send(behaviour, "OnTriggerEnter", other);
			}
		}

		internal static void Reset()
		{
			touching.Clear();
			ids.Clear();
		}
	}

	public enum NavMeshPathStatus
	{
		PathComplete,
		PathPartial,
		PathInvalid
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
		public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
	}

	// No navigation mesh is baked: the whole world is walkable and a path is a straight line
	public static class NavMesh
	{
		public const int AllAreas = -1;

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.corners = new Vector3[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public bool updatePosition = true;
		public bool updateRotation = true;
		public Vector3 nextPosition;
		public Vector3 velocity;

		public bool isOnNavMesh { get { return enabled; } }

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			return NavMesh.CalculatePath(transform.position, targetPosition, NavMesh.AllAreas, path);
		}
	}
}
