// A stand-in for the Unity engine: objects, components and assets in memory, only what the game's files call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		public readonly Transform transform;
		private readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		// Like the engine, wakes the new component by calling its Awake.
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			MethodInfo awake = typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (awake != null)
				awake.Invoke(component, null);
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}

		// The object's own components, then its descendants', depth first.
		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = components.OfType<T>().ToList();
			foreach (Transform child in transform.children)
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			return gameObject.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component
	{
		/// <summary>
		/// This is a plain field. In Unity a child's world position follows its parent's, but here
		/// moving a parent moves none of its children.
		/// </summary>
		public Vector3 position;
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform Find(string name)
		{
			// Only a direct child with exactly this name matches here, whereas Unity's Find also
			// accepts a path such as "a/b".
			return children.FirstOrDefault(child => child.gameObject.name == name);
		}
	}

	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class Texture2D : Object
	{
	}

	public static class Resources
	{
		// An image from the Resources folder beside the program, else null.
		public static Object Load(string path)
		{
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path + ".png");
			return File.Exists(file) ? new Texture2D { name = Path.GetFileName(path) } : null;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
