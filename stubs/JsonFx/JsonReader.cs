// Stands in for JsonFx.Json's JsonReader (JsonFx library): Deserialize<T> hands the text on to Newtonsoft.Json.
// Values going to an untyped target (object, Dictionary<string, object>, object[]) come out the way the
// callers cast them: objects as Dictionary<string, object>, arrays as a typed array when all items share
// one type (Dictionary<string, object>[], int[], string[] ...) else object[], whole numbers as int (long
// when too big for int), other numbers as double, true/false as bool, strings as string.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	public class JsonReader
	{
		internal static readonly JsonSerializerSettings ReadSettings = new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
			FloatParseHandling = FloatParseHandling.Double,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			Converters = { new UntypedValueConverter(), new NumberConverter() }
		};

		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return default(T);
			}
			try
			{
				return JsonConvert.DeserializeObject<T>(value, ReadSettings);
			}
			catch (JsonException e)
			{
				throw new JsonDeserializationException(e.Message, e);
			}
		}

		/// <summary>The untyped form of a JSON value, as JsonFx hands it to an object-typed target.</summary>
		internal static object ToUntyped(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties())
					{
						dict[p.Name] = ToUntyped(p.Value);
					}
					return dict;
				case JTokenType.Array:
					JArray jarr = (JArray)token;
					object[] items = new object[jarr.Count];
					Type common = null;
					bool same = jarr.Count > 0;
					for (int i = 0; i < items.Length; i++)
					{
						items[i] = ToUntyped(jarr[i]);
						Type t = items[i] == null ? null : items[i].GetType();
						if (t == null || (common != null && t != common))
						{
							same = false;
						}
						common = t;
					}
					if (!same)
					{
						return items;
					}
					Array typed = Array.CreateInstance(common, items.Length);
					Array.Copy(items, typed, items.Length);
					return typed;
				case JTokenType.Integer:
					object v = ((JValue)token).Value;
					if (v is long l)
					{
						if (l >= int.MinValue && l <= int.MaxValue)
						{
							return (int)l;
						}
						return l;
					}
					return Convert.ToDouble(v);
				case JTokenType.Float:
					return Convert.ToDouble(((JValue)token).Value);
				case JTokenType.Boolean:
					return (bool)((JValue)token).Value;
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					object o = ((JValue)token).Value;
					return o == null ? null : o.ToString();
			}
		}
	}

	/// <summary>Fills object-typed targets (dictionary values, object fields, object[] items) JsonFx's way.</summary>
	internal class UntypedValueConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(object);
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			return JsonReader.ToUntyped(JToken.Load(reader));
		}

		public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>Fills number fields leniently, as JsonFx coerces: 2.0 into an int, "5" into an int, "" as 0.</summary>
	internal class NumberConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(int) || objectType == typeof(long) || objectType == typeof(short) || objectType == typeof(byte)
				|| objectType == typeof(float) || objectType == typeof(double) || objectType == typeof(decimal);
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			object value = reader.Value;
			switch (reader.TokenType)
			{
				case JsonToken.Integer:
				case JsonToken.Float:
				case JsonToken.Boolean:
					return Convert.ChangeType(value, objectType, CultureInfo.InvariantCulture);
				case JsonToken.String:
					string text = ((string)value).Trim();
					if (text.Length == 0)
					{
						return Activator.CreateInstance(objectType);
					}
					return Convert.ChangeType(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), objectType, CultureInfo.InvariantCulture);
				case JsonToken.Null:
					return existingValue ?? Activator.CreateInstance(objectType);
				default:
					throw new JsonSerializationException("Unexpected " + reader.TokenType + " for a number, path '" + reader.Path + "'.");
			}
		}

		public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}
	}

	public class JsonDeserializationException : Exception
	{
		public JsonDeserializationException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
