// Stand-in for the JsonFx.Json library (JsonReader, JsonWriter): hands the work to Newtonsoft.Json.
// Public fields and properties, lists and dictionaries; a deserialised object's lists replace the
// ones its constructor made, as JsonFx does.
using System;
using Newtonsoft.Json;

namespace JsonFx.Json {
	public class JsonDeserializationException : Exception {
		public JsonDeserializationException(string message, Exception inner) : base(message, inner) {
		}
	}

	public static class JsonReader {
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		public static T Deserialize<T>(string value) {
			try {
				return JsonConvert.DeserializeObject<T>(value, settings);
			} catch (JsonException e) {
				throw new JsonDeserializationException(e.Message, e);
			}
		}
	}

	public static class JsonWriter {
		public static string Serialize(object value) {
			return JsonConvert.SerializeObject(value);
		}
	}
}
