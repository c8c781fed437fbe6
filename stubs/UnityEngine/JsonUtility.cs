// Stand-in for Unity's UnityEngine.JsonUtility: JSON of the fields Unity serializes (public or [SerializeField]).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj)
		{
			if (obj == null) return string.Empty;
			var stream = new MemoryStream();
			using (var w = new Utf8JsonWriter(stream))
				WriteFields(w, obj);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			using (var doc = JsonDocument.Parse(json))
				ContentLoader.Fill(objectToOverwrite, doc.RootElement, null);
		}

		static void WriteFields(Utf8JsonWriter w, object obj)
		{
			w.WriteStartObject();
			foreach (var f in Serialization.Fields(obj.GetType())) {
				w.WritePropertyName(f.Name);
				Write(w, f.GetValue(obj));
			}
			w.WriteEndObject();
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			// Null is written as JSON null here; Unity writes an empty string for a null string
			// field and a default-filled object for a null serializable class.
			if (v == null) w.WriteNullValue();
			else if (v is string s) w.WriteStringValue(s);
			else if (v is bool b) w.WriteBooleanValue(b);
			else if (v is Enum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (v.GetType().IsPrimitive || v is decimal) w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture));
			else if (v is Object o) {
				w.WriteStartObject();
				w.WriteNumber("instanceID", o.GetInstanceID());
				w.WriteEndObject();
			} else if (v is IEnumerable list) {
				w.WriteStartArray();
				foreach (var x in list) Write(w, x);
				w.WriteEndArray();
			} else WriteFields(w, v);
		}
	}
}
