// Stands in for JsonFx (JsonFx.Json.JsonWriter): hands on to System.Text.Json, writing as JsonFx
// does: public fields and read-write properties, byte arrays as arrays of numbers.
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace JsonFx.Json
{
	public static class JsonWriter
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions {
			IncludeFields = true,
			Converters = { new ByteArrayConverter() },
			TypeInfoResolver = new DefaultJsonTypeInfoResolver {
				Modifiers = { info => {
					for (int i = info.Properties.Count - 1; i >= 0; i--)
						if (info.Properties[i].Set == null)
							info.Properties.RemoveAt(i);
				} }
			}
		};

		public static string Serialize(object value)
		{
			return JsonSerializer.Serialize(value, value != null ? value.GetType() : typeof(object), options);
		}

		class ByteArrayConverter : JsonConverter<byte[]>
		{
			public override byte[] Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				throw new NotSupportedException();
			}

			public override void Write(Utf8JsonWriter writer, byte[] value, JsonSerializerOptions options)
			{
				writer.WriteStartArray();
				foreach (byte b in value)
					writer.WriteNumberValue(b);
				writer.WriteEndArray();
			}
		}
	}
}
