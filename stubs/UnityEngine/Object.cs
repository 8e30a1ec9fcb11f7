// Stand-in for the Unity engine (not Unity): objects, components and behaviours, only the members this game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name = "";
		internal bool destroyed;

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		// As in Unity, a destroyed object counts as null.
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object o) { Engine.destroyQueue.Add(o); }
		public static void DestroyImmediate(Object o) { Engine.Kill(o); }

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o as GameObject ?? ((Component)o).gameObject;
			g.keep = true;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, keep;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject()
		{
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeSelf; } set { SetActive(value); } }

		/// <summary>
		/// Unlike Unity, which calls OnDisable on the object's behaviours when it goes inactive,
		/// this stub only calls OnEnable, and only when the object turns active in the hierarchy.
		/// </summary>
		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy)
				foreach (MonoBehaviour b in Engine.Behaviours().Where(b => b.awoken && b.enabled && b.gameObject.activeInHierarchy && b.transform.IsIn(transform)))
					Engine.Call(b, "OnEnable");
		}

		/// <summary>
		/// Unlike Unity, which runs Awake and OnEnable inside AddComponent on an active object,
		/// this stub only attaches the component.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		// This object first, then its children, active objects only.
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy)
				return null;
			return GetComponent(type) ?? transform.children.Select(t => t.gameObject.GetComponentInChildren(type)).FirstOrDefault(c => c != null);
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				received |= Engine.Call(b, methodName, value);
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public GUITexture guiTexture { get { return gameObject.GetComponent(typeof(GUITexture)) as GUITexture; } }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		/// <summary>
		/// A plain field in this stub, unlike Unity's world position, so it does not follow the
		/// parent.
		/// </summary>
		public Vector3 position;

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

		internal bool IsIn(Transform root) { return this == root || (parent != null && parent.IsIn(root)); }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				bool was = isEnabled;
				isEnabled = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (!was && value && b != null && b.awoken && gameObject.activeInHierarchy)
					Engine.Call(b, "OnEnable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }

		public static void print(object message) { Debug.Log(message); }
	}
}
