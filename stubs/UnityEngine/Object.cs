// A plain stand-in for the Unity engine, written from what the game's scripts call: not Unity.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>
		/// False for null and for destroyed objects.
		/// </summary>
		public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

		/// <summary>
		/// Destroys an object at once; a game object takes its components and children with it.
		/// </summary>
		public static void Destroy(Object obj)
		{
			obj.destroyed = true;
			if (obj is GameObject gameObject)
			{
				GameObject.all.Remove(gameObject);
				foreach (var component in gameObject.components)
					Destroy(component);
			}
			else if (obj is Transform transform)
			{
				foreach (Transform child in transform)
					Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// Makes a live copy of a game object's hierarchy; references to its parts point at the copy's parts.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			var copies = new Dictionary<Object, Object>();
			var copy = Copy(original, null, copies);
			foreach (var component in copies.Values.OfType<Component>())
			{
				for (var type = component.GetType(); type != null; type = type.BaseType)
				{
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (field.GetValue(component) is Object part && copies.TryGetValue(part, out var partCopy))
							field.SetValue(component, partCopy);
					}
				}
			}
			copy.transform.position = position;
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
		{
			var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
			copy.transform.SetParent(parent);
			copy.transform.localPosition = original.transform.localPosition;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach (var component in original.components.Where(c => c is not Transform))
			{
				// A shallow copy: fields that are not remapped parts stay shared, while Unity
				// copies serialized lists and arrays.
				var componentCopy = (Component)component.MemberwiseClone();
				copy.components.Add(componentCopy);
				copies[component] = componentCopy;
			}
			foreach (Transform child in original.transform)
				Copy(child.gameObject, copy.transform, copies);
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public bool activeSelf => active;

		/// <summary>
		/// Whether it runs: not destroyed, and it and all its parents active.
		/// </summary>
		public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Unlike Unity, no OnEnable or OnDisable message is sent.
		/// </summary>
		public void SetActive(bool value) => active = value;

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		/// <summary>
		/// The first running game object of that name.
		/// </summary>
		public static GameObject Find(string name) => all.Find(g => g.name == name && g.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 localPosition;

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Transform GetChild(int index) => children[index];

		public IEnumerator GetEnumerator() => children.GetEnumerator();

		public void SetParent(Transform parent)
		{
			this.parent?.children.Remove(this);
			this.parent = parent;
			parent?.children.Add(this);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		/// <summary>
		/// Runs the routine to its first yield now, then one step a frame.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				Engine.routines.Add((this, routine));
		}
	}
}
