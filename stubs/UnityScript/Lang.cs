// Stand-in for UnityScript's runtime library (part of the Unity engine, not here): only what this game calls.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace UnityScript.Lang
{
	public class Array
	{
		readonly List<object> items = new List<object>();

		public void Add(object value) { items.Add(value); }
		public int length { get { return items.Count; } }
		public object this[int index] { get { return items[index]; } }
	}

	public static class UnityBuiltins
	{
		public static float parseFloat(string value) { return float.Parse(value, CultureInfo.InvariantCulture); }
	}

	public static class UnityRuntimeServices
	{
		// A GameObject enumerates its transform's children.
		public static IEnumerator GetEnumerator(object obj)
		{
			GameObject g = obj as GameObject;
			return g != null ? g.transform.GetEnumerator() : ((IEnumerable)obj).GetEnumerator();
		}
	}
}
