// Stand-in for the third-party JSONObject class: only the members this game calls. Parsing is handed to
// Newtonsoft.Json; printing gives compact JSON.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public string str;
	public float n;
	public bool b;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();

	public JSONObject() { }

	public JSONObject(Type t) { type = t; }

	public JSONObject(float f)
	{
		type = Type.NUMBER;
		n = f;
	}

	// Text that isn't JSON gives a NULL object.
	public JSONObject(string json)
	{
		try
		{
			Fill(JToken.Parse(json));
		}
		catch (JsonException) { }
	}

	JSONObject(JToken token) { Fill(token); }

	void Fill(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				type = Type.OBJECT;
				foreach (JProperty p in ((JObject)token).Properties())
				{
					keys.Add(p.Name);
					list.Add(new JSONObject(p.Value));
				}
				break;
			case JTokenType.Array:
				type = Type.ARRAY;
				list.AddRange(token.Select(t => new JSONObject(t)));
				break;
			case JTokenType.String:
				type = Type.STRING;
				str = (string)token;
				break;
			case JTokenType.Integer:
			case JTokenType.Float:
				type = Type.NUMBER;
				n = (float)token;
				break;
			case JTokenType.Boolean:
				type = Type.BOOL;
				b = (bool)token;
				break;
		}
	}

	// An absent key, or an object that isn't one, gives null.
	public JSONObject this[string key]
	{
		get
		{
			int i = type == Type.OBJECT ? keys.IndexOf(key) : -1;
			return i < 0 ? null : list[i];
		}
	}

	public JSONObject this[int index] { get { return list[index]; } }

	public void AddField(string name, string val) { AddField(name, new JSONObject { type = Type.STRING, str = val }); }

	public void AddField(string name, int val) { AddField(name, new JSONObject(val)); }

	void AddField(string name, JSONObject obj)
	{
		type = Type.OBJECT;
		keys.Add(name);
		list.Add(obj);
	}

	// Replaces the field when it is there; a NULL object becomes an OBJECT.
	public void SetField(string name, JSONObject obj)
	{
		int i = keys.IndexOf(name);
		if (i < 0)
			AddField(name, obj);
		else
			list[i] = obj;
	}

	public string print()
	{
		switch (type)
		{
			case Type.STRING:
				return JsonConvert.ToString(str);
			case Type.NUMBER:
				return n.ToString("R", CultureInfo.InvariantCulture);
			case Type.BOOL:
				return b ? "true" : "false";
			case Type.OBJECT:
				return "{" + string.Join(",", keys.Select((k, i) => JsonConvert.ToString(k) + ":" + list[i].print())) + "}";
			case Type.ARRAY:
				return "[" + string.Join(",", list.Select(j => j.print())) + "]";
			default:
				return "null";
		}
	}

	public override string ToString() { return print(); }
}
