// Stand-in for the plug-ins' MiniJSON: JSON text to and from Hashtable, ArrayList, string, double, bool and null,
// done by System.Text.Json.
using System.Collections;
using System.Text.Json;

public class MiniJSON
{
	public static string jsonEncode(object _json)
	{
		return JsonSerializer.Serialize(_json);
	}

	// null when the text is not JSON
	public static object jsonDecode(string _json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(_json))
				return Decode(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Decode(JsonElement _element)
	{
		switch (_element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in _element.EnumerateObject())
					table[property.Name] = Decode(property.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in _element.EnumerateArray())
					list.Add(Decode(item));
				return list;
			case JsonValueKind.String:
				return _element.GetString();
			case JsonValueKind.Number:
				return _element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
