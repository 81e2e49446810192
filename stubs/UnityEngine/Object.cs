// Stand-in for the Unity engine: objects, their components and transforms. Not the engine itself.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// A copy of the object with its components and children, placed there and active; the copy's
		// references to parts of the original point at the copy's own parts.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var map = new Dictionary<object, object>();
			// Only a GameObject can be copied here; Unity also takes a component and returns the
			// copy's matching component.
			GameObject copy = ((GameObject)(Object)original).Copy(null, map);
			foreach (Component component in map.Values.OfType<Component>())
			{
				for (System.Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (field.GetValue(component) is Object part && map.TryGetValue(part, out object own))
						{
							field.SetValue(component, own);
						}
					}
				}
			}
			copy.name = original.name + "(Clone)";
			// The copy is always made active, unlike Unity, where it keeps the original's active
			// state.
			copy.SetActive(true);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return (T)(Object)copy;
		}

		// Gone at the end of the step.
		public static void Destroy(Object obj) => PlayerLoop.destroyed.Add(obj);
	}

	public class GameObject : Object
	{
		/// <summary>
		/// Any string is taken as a tag here, unlike Unity, which throws for a tag not defined in
		/// the project.
		/// </summary>
		public string tag = "Untagged";
		bool active = true;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			PlayerLoop.objects.Add(this);
		}

		public Transform transform { get; }
		public bool activeSelf => active;
		internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => active = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		/// <summary>
		/// Only whole names match here, unlike Unity, which also takes a path such as "a/b".
		/// </summary>
		public static GameObject Find(string name) => PlayerLoop.Active().FirstOrDefault(o => o.name == name);
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => PlayerLoop.Active().Where(o => o.tag == tag).ToArray();

		internal GameObject Copy(Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(name) { tag = tag, active = active };
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.SetParent(parent);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			foreach (Component component in components.Skip(1))
			{
				Component own = component.Clone();
				map[component] = own;
				copy.components.Add(own);
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.Copy(copy.transform, map);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		internal Component Clone() => (Component)MemberwiseClone();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		public void StartCoroutine(IEnumerator routine) => PlayerLoop.Resume(this, routine);
	}

	public class Transform : Component
	{
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		internal Transform parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value.x, value.y, value.z);
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
		public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

		// Keeps the world position and rotation, as Unity does.
		public void SetParent(Transform newParent)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			parent?.children.Remove(this);
			parent = newParent;
			parent?.children.Add(this);
			position = worldPosition;
			rotation = worldRotation;
		}
	}
}
