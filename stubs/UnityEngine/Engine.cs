// Stand-in for the Unity engine (not Unity): the host's side, which runs frames, builds the registered scenes,
// loads levels and lists what is drawn. The example and the tests drive it; the game's scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// How scene N is built, registered by the host.
		public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		// The folder Resources.Load reads.
		public static string resources = "Resources";

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static int pendingLevel = -1;
		static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

		internal static List<MonoBehaviour> Behaviours()
		{
			return objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.gameObject.activeInHierarchy; }

		// Calls the script's method when it has one; an exception is logged, as Unity does, and the frame goes on.
		internal static bool Call(MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo method = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			if (method == null)
				return false;
			try
			{
				method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		public static void Frame()
		{
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken))
				if (Live(b))
				{
					b.awoken = true;
					Call(b, "Awake");
					if (b.enabled && Live(b))
						Call(b, "OnEnable");
				}
			foreach (MonoBehaviour b in Behaviours().Where(b => b.awoken && !b.started))
				if (b.enabled && Live(b))
				{
					b.started = true;
					Call(b, "Start");
				}
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
				if (b.enabled && Live(b))
					Call(b, "Update");
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> c in coroutines.ToList())
				if (c.Key.destroyed || (Live(c.Key) && !Step(c.Value)))
					coroutines.Remove(c);
			GUI.drawn.Clear();
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
				if (b.enabled && Live(b))
					Call(b, "OnGUI");
			foreach (Object o in destroyQueue.ToList())
				Kill(o);
			destroyQueue.Clear();
			if (pendingLevel >= 0)
				Load();
			Time.time += Time.deltaTime;
			Input.Clear();
		}

		// Runs the coroutine to its next yield; whatever it yields (a WWW is done by then), it resumes next frame.
		static bool Step(IEnumerator routine)
		{
			try
			{
				return routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				return false;
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (Step(routine))
				coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
		}

		static bool Kept(GameObject g) { return g.keep || (g.transform.parent != null && Kept(g.transform.parent.gameObject)); }

		static void Load()
		{
			int level = pendingLevel;
			pendingLevel = -1;
			if (!scenes.ContainsKey(level))
			{
				Debug.LogError("Level " + level + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in objects.Where(g => !Kept(g)).ToList())
				Kill(g);
			Application.loadedLevel = level;
			GUI.drawn.Clear();
			scenes[level]();
			foreach (MonoBehaviour b in Behaviours())
				if (Live(b))
					Call(b, "OnLevelWasLoaded", level);
		}

		internal static void Kill(Object o)
		{
			if (o.destroyed)
				return;
			o.destroyed = true;
			if (o is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToList())
					Kill(child.gameObject);
				foreach (Component part in g.components)
					part.destroyed = true;
				g.transform.parent = null;
				objects.Remove(g);
			}
			else
				((Component)o).gameObject.components.Remove((Component)o);
		}

		// Every GUIText and GUITexture shown, with its screen rectangle, then the GUI buttons of the last frame.
		public static IEnumerable<string> Drawn()
		{
			foreach (GameObject g in objects.Where(g => g.activeInHierarchy))
				foreach (GUIElement e in g.components.OfType<GUIElement>().Where(e => e.enabled))
					yield return g.name + ": " + e + " " + e.GetScreenRect();
			foreach (string button in GUI.drawn)
				yield return button;
		}

		// Back to a new engine: no objects, scenes, coroutines, preferences or input, and the default screen.
		public static void Reset()
		{
			foreach (GameObject g in objects.ToList())
				Kill(g);
			scenes.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			pendingLevel = -1;
			PlayerPrefs.prefs.Clear();
			GUI.drawn.Clear();
			Input.Clear();
			Input.mousePosition = new Vector3();
			Time.time = 0;
			Screen.width = 1024;
			Screen.height = 768;
			AudioListener.volume = 1;
			AudioListener.pause = false;
			Application.loadedLevel = 0;
			Application.srcValue = "";
		}
	}
}
