// Stand-in for the Unity engine: bodies, sphere colliders, the animator's parameters and ray casts.
// Not the engine itself: no forces, gravity or meshes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Animator : Component
	{
		// Made at the first SetFloat, so that the copies of a prefab don't share it.
		Dictionary<string, float> floats;
		public void SetFloat(string name, float value) => (floats ??= new Dictionary<string, float>())[name] = value;
		public float GetFloat(string name) => floats != null && floats.TryGetValue(name, out float value) ? value : 0;
	}

	// A sphere around its object's position.
	public class Collider : Component
	{
		public float radius = 0.5f;
		public bool isTrigger;
	}

	public class Collision
	{
		public readonly Collider collider;
		internal Collision(Collider collider) => this.collider = collider;
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public static class Physics
	{
		// The nearest collider that the ray meets ahead of its origin, leaving out any that holds the origin.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = default;
			float nearest = Mathf.Infinity;
			foreach (Collider collider in PlayerLoop.All<Collider>())
			{
				Vector3 toCenter = collider.transform.position - ray.origin;
				float along = Vector3.Dot(toCenter, ray.direction);
				float apart = Vector3.Dot(toCenter, toCenter) - along * along;
				float squared = collider.radius * collider.radius;
				if (toCenter.magnitude <= collider.radius || along <= 0 || apart > squared)
				{
					continue;
				}
				float distance = along - (float)Math.Sqrt(squared - apart);
				if (distance < nearest)
				{
					nearest = distance;
					hitInfo = new RaycastHit { collider = collider, point = ray.origin + ray.direction * distance };
				}
			}
			return hitInfo.collider != null;
		}
	}
}
