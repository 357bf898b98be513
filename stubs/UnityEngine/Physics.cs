// Stand-in for the Unity engine's physics: axis-aligned box colliders, triggers (see Engine.Triggers)
// and ray casts. Nothing is simulated: a Rigidbody only adds up the forces it is given.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;

		internal virtual (Vector3 min, Vector3 max) Bounds () => (transform.position, transform.position);

		internal bool Overlaps (Collider other)
		{
			var (a, b) = (Bounds (), other.Bounds ());
			for (var i = 0; i < 3; i++)
			{
				if (a.max[i] <= b.min[i] || b.max[i] <= a.min[i])
					return false;
			}
			return true;
		}

		internal bool Holds (Vector3 p)
		{
			var (min, max) = Bounds ();
			return min.x < p.x && p.x < max.x && min.y < p.y && p.y < max.y && min.z < p.z && p.z < max.z;
		}
	}

	// Its box is the object's position plus center, its size scaled by the object's scale, not rotated.
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3 (1, 1, 1);

		internal override (Vector3 min, Vector3 max) Bounds ()
		{
			var s = transform.localScale;
			var half = new Vector3 (size.x * System.Math.Abs (s.x), size.y * System.Math.Abs (s.y), size.z * System.Math.Abs (s.z)) / 2;
			var c = transform.position + center;
			return (c - half, c + half);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;

		public void AddForce (Vector3 force) => velocity += force;
		public void AddTorque (Vector3 torque) => angularVelocity += torque;
	}

	public class PhysicMaterial : Object
	{
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point;
	}

	public static class Physics
	{
		// The nearest box the ray meets within maxDistance; boxes that hold its origin are passed over.
		public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			var found = false;
			foreach (var o in Engine.objects)
			{
				foreach (var c in o.components)
				{
					if (!o.active || !(c is Collider box) || box.Holds (ray.origin))
						continue;
					var (min, max) = box.Bounds ();
					float near = 0, far = float.PositiveInfinity;
					for (var i = 0; i < 3 && near <= far; i++)
					{
						if (ray.direction[i] == 0)
						{
							if (ray.origin[i] < min[i] || ray.origin[i] > max[i])
								near = float.PositiveInfinity;
							continue;
						}
						var t1 = (min[i] - ray.origin[i]) / ray.direction[i];
						var t2 = (max[i] - ray.origin[i]) / ray.direction[i];
						near = System.Math.Max (near, System.Math.Min (t1, t2));
						far = System.Math.Min (far, System.Math.Max (t1, t2));
					}
					if (near <= far && near <= maxDistance && (!found || near < hit.distance))
					{
						found = true;
						hit = new RaycastHit { collider = box, distance = near, point = ray.origin + ray.direction * near };
					}
				}
			}
			return found;
		}
	}
}
