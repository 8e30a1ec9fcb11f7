// Stand-in for UnityScript's runtime library (part of the Unity engine, not here): only what this game calls.
using System.Collections.Generic;
using System.Globalization;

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
}
