// Stands in for JsonFx.Json's JsonWriter (JsonFx library): Serialize hands the object on to Newtonsoft.Json,
// writing public fields and properties, enums by name, as JsonFx does.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JsonFx.Json
{
	public class JsonWriter
	{
		static readonly JsonSerializerSettings WriteSettings = new JsonSerializerSettings
		{
			Converters = { new StringEnumConverter() }
		};

		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, WriteSettings);
		}
	}
}
