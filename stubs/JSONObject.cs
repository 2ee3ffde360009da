// Replacement for the JSONObject library: only the members the scripts call, written from them.
// Parsing hands on to System.Text.Json; printing gives compact JSON with invariant-culture numbers.
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	// Children: the values of an array, or the field values of an object (names in keys).
	public ArrayList list = new ArrayList();
	public ArrayList keys = new ArrayList();
	public string str;
	public float n;
	public bool b;

	public JSONObject()
	{
	}

	public JSONObject(Type t)
	{
		type = t;
	}

	// Text that is empty or not JSON gives a NULL object with an empty list.
	public JSONObject(string text)
	{
		if (string.IsNullOrWhiteSpace(text)) return;
		try {
			using (JsonDocument doc = JsonDocument.Parse(text)) {
				Read(doc.RootElement);
			}
		} catch (JsonException) {
			// not JSON: stays NULL with an empty list
		}
	}

	JSONObject(JsonElement e)
	{
		Read(e);
	}

	void Read(JsonElement e)
	{
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			type = Type.OBJECT;
			foreach (JsonProperty p in e.EnumerateObject()) {
				keys.Add(p.Name);
				list.Add(new JSONObject(p.Value));
			}
			break;
		case JsonValueKind.Array:
			type = Type.ARRAY;
			foreach (JsonElement item in e.EnumerateArray()) {
				list.Add(new JSONObject(item));
			}
			break;
		case JsonValueKind.String:
			type = Type.STRING;
			str = e.GetString();
			break;
		case JsonValueKind.Number:
			type = Type.NUMBER;
			n = (float)e.GetDouble();
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			type = Type.BOOL;
			b = e.GetBoolean();
			break;
		default:
			type = Type.NULL;
			break;
		}
	}

	public JSONObject GetField(string name)
	{
		if (type != Type.OBJECT) return null;
		for (int i = 0; i < keys.Count; i++) {
			if ((string)keys[i] == name) return (JSONObject)list[i];
		}
		return null;
	}

	public bool HasField(string name)
	{
		return GetField(name) != null;
	}

	public void AddField(string name, string value)
	{
		JSONObject o = new JSONObject(Type.STRING);
		o.str = value;
		AddField(name, o);
	}

	public void AddField(string name, int value)
	{
		AddField(name, (float)value);
	}

	public void AddField(string name, float value)
	{
		JSONObject o = new JSONObject(Type.NUMBER);
		o.n = value;
		AddField(name, o);
	}

	public void AddField(string name, bool value)
	{
		JSONObject o = new JSONObject(Type.BOOL);
		o.b = value;
		AddField(name, o);
	}

	// An empty object made with new JSONObject() becomes an OBJECT on its first field.
	public void AddField(string name, JSONObject value)
	{
		if (type == Type.NULL) type = Type.OBJECT;
		keys.Add(name);
		list.Add(value ?? new JSONObject());
	}

	public void Add(JSONObject value)
	{
		if (type == Type.NULL) type = Type.ARRAY;
		list.Add(value ?? new JSONObject());
	}

	public string print()
	{
		StringBuilder sb = new StringBuilder();
		Print(sb);
		return sb.ToString();
	}

	void Print(StringBuilder sb)
	{
		switch (type) {
		case Type.OBJECT:
			sb.Append('{');
			for (int i = 0; i < list.Count; i++) {
				if (i > 0) sb.Append(',');
				PrintString(sb, (string)keys[i]);
				sb.Append(':');
				((JSONObject)list[i]).Print(sb);
			}
			sb.Append('}');
			break;
		case Type.ARRAY:
			sb.Append('[');
			for (int i = 0; i < list.Count; i++) {
				if (i > 0) sb.Append(',');
				((JSONObject)list[i]).Print(sb);
			}
			sb.Append(']');
			break;
		case Type.STRING:
			if (str == null) sb.Append("null");
			else PrintString(sb, str);
			break;
		case Type.NUMBER:
			sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
			break;
		case Type.BOOL:
			sb.Append(b ? "true" : "false");
			break;
		default:
			sb.Append("null");
			break;
		}
	}

	static void PrintString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s) {
			switch (c) {
			case '"': sb.Append("\\\""); break;
			case '\\': sb.Append("\\\\"); break;
			case '\n': sb.Append("\\n"); break;
			case '\r': sb.Append("\\r"); break;
			case '\t': sb.Append("\\t"); break;
			case '\b': sb.Append("\\b"); break;
			case '\f': sb.Append("\\f"); break;
			default:
				if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
				break;
			}
		}
		sb.Append('"');
	}
}
