// Stand-in for the Unity engine (not Unity): input set by the host, screen, time, application, preferences,
// log, audio listener, camera and physics. There is no physics engine: a ray hits when any collider is active.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		// Screen pixels, y up from the bottom. The host sets these for the next frame; all but the mouse
		// position are cleared after it.
		public static Vector3 mousePosition;
		public static bool mouseButtonDown, mouseButtonUp;
		public static Touch[] touches = new Touch[0];
		public static readonly List<KeyCode> keys = new List<KeyCode>();

		public static int touchCount { get { return touches.Length; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseButtonUp; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		internal static void Clear()
		{
			mouseButtonDown = mouseButtonUp = false;
			touches = new Touch[0];
			keys.Clear();
		}
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { M = 109 }

	public static class Screen
	{
		public static int width = 1024, height = 768;
	}

	public static class Time
	{
		public static float time;
		public static readonly float deltaTime = 0.02f;
	}

	public static class Application
	{
		public static int loadedLevel;
		// The web page's query and address.
		public static string srcValue = "";
		public static string dataPath = "http://localhost/";

		// Takes effect at the end of the frame.
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }

		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static float GetFloat(string key) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float)v : 0; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static string GetString(string key) { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { prefs.Remove(key); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent(typeof(Camera)) as Camera).FirstOrDefault(c => c != null); }
		}

		public Ray ScreenPointToRay(Vector3 position) { return new Ray(); }
	}

	public struct Ray { }

	public struct RaycastHit { }

	public class Collider : Component { }

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return Engine.objects.Any(g => g.activeInHierarchy && g.GetComponent(typeof(Collider)) != null);
		}
	}
}
