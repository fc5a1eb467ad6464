// Stands in for JsonFx (JsonFx.Json.JsonWriter): hands on to System.Text.Json, fields included.
using System.Text.Json;

namespace JsonFx.Json
{
	public static class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonSerializer.Serialize(value, value != null ? value.GetType() : typeof(object), new JsonSerializerOptions { IncludeFields = true });
		}
	}
}
