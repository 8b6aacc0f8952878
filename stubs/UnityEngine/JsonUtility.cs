// Unity engine stand-in: JsonUtility, handed on to System.Text.Json over the fields Unity serializes (the public ones).
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static JsonSerializerOptions s_Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			// quotes and non-ASCII text written as Unity writes them (\" rather than \u0022)
			Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFields } }
		};

		// only fields, no properties; null strings written as "" like Unity
		static void UnityFields(JsonTypeInfo ti)
		{
			if (ti.Kind != JsonTypeInfoKind.Object)
				return;
			for (int i = ti.Properties.Count - 1; i >= 0; --i)
				if (!(ti.Properties[i].AttributeProvider is FieldInfo) || ((FieldInfo)ti.Properties[i].AttributeProvider).IsNotSerialized)
					ti.Properties.RemoveAt(i);
			foreach (JsonPropertyInfo p in ti.Properties)
				if (p.PropertyType == typeof(string))
				{
					System.Func<object, object> get = p.Get;
					p.Get = o => get(o) ?? "";
				}
		}

		public static string ToJson(object obj)
		{
			return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), s_Options);
		}

		public static T FromJson<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, s_Options);
		}
	}
}
