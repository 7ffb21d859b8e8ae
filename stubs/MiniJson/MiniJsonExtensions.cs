// Stand-in for the MiniJSON helper MiniJsonExtensions as the CB* web-service client calls it:
// hashtableFromJson reads a JSON object into a Hashtable (objects become Hashtables, arrays
// ArrayLists, strings strings, whole numbers long, other numbers double, true/false bool, null
// null), and answers null when the text is no JSON object; toJson writes a Hashtable as JSON.
// The reading and writing are done by the framework's System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

public static class MiniJsonExtensions
{
	public static Hashtable hashtableFromJson(this string json)
	{
		if(string.IsNullOrEmpty(json))
			return null;
		try
		{
			using(JsonDocument document = JsonDocument.Parse(json))
			{
				return FromElement(document.RootElement) as Hashtable;
			}
		}
		catch(JsonException)
		{
			return null;
		}
	}

	public static string toJson(this Hashtable obj)
	{
		using(MemoryStream stream = new MemoryStream())
		{
			using(Utf8JsonWriter writer = new Utf8JsonWriter(stream))
			{
				WriteValue(writer, obj);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	static object FromElement(JsonElement element)
	{
		switch(element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach(JsonProperty property in element.EnumerateObject())
					table[property.Name] = FromElement(property.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach(JsonElement item in element.EnumerateArray())
					list.Add(FromElement(item));
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long whole;
				if(element.TryGetInt64(out whole))
					return whole;
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	static void WriteValue(Utf8JsonWriter writer, object value)
	{
		if(value == null)
		{
			writer.WriteNullValue();
		}
		else if(value is string)
		{
			writer.WriteStringValue((string)value);
		}
		else if(value is bool)
		{
			writer.WriteBooleanValue((bool)value);
		}
		else if(value is IDictionary)
		{
			writer.WriteStartObject();
			foreach(DictionaryEntry entry in (IDictionary)value)
			{
				writer.WritePropertyName(entry.Key.ToString());
				WriteValue(writer, entry.Value);
			}
			writer.WriteEndObject();
		}
		else if(value is IEnumerable)
		{
			writer.WriteStartArray();
			foreach(object item in (IEnumerable)value)
				WriteValue(writer, item);
			writer.WriteEndArray();
		}
		else if(value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
		{
			writer.WriteNumberValue(Convert.ToInt64(value));
		}
		else if(value is ulong)
		{
			writer.WriteNumberValue((ulong)value);
		}
		else if(value is float)
		{
			writer.WriteNumberValue((float)value);
		}
		else if(value is double)
		{
			writer.WriteNumberValue((double)value);
		}
		else if(value is decimal)
		{
			writer.WriteNumberValue((decimal)value);
		}
		else
		{
			writer.WriteStringValue(value.ToString());
		}
	}
}
