// Stand-in for the UniShare plug-in's JSON (UniShare.Json): parsing is handed to System.Text.Json,
// and results are typed as the game reads them: objects as Dictionary<string, object>, numbers as
// int (long when too big, double when fractional), strings, bools, null, arrays whose items share
// one type as typed arrays (int[], string[], Dictionary<string, object>[]), other arrays object[].
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UniShare.Json
{
	public class JsonReader
	{
		static readonly JsonDocumentOptions s_options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		readonly string _text;

		public JsonReader(string text)
		{
			_text = text;
		}

		/// <summary>The value of the text; null for an empty text. Malformed text throws.</summary>
		public object Deserialize()
		{
			if (string.IsNullOrWhiteSpace(_text)) return null;
			using (var doc = JsonDocument.Parse(_text, s_options))
			{
				return ToObject(doc.RootElement);
			}
		}

		public static T Deserialize<T>(string text)
		{
			object value = new JsonReader(text).Deserialize();
			if (value == null) return default(T);
			if (value is T) return (T)value;
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (var p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
				return dict;
			case JsonValueKind.Array:
				return ToArray(e);
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				int i;
				long l;
				if (e.TryGetInt32(out i)) return i;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		static Array ToArray(JsonElement e)
		{
			var items = new List<object>();
			foreach (var x in e.EnumerateArray()) items.Add(ToObject(x));
			Type type = null;
			foreach (var x in items)
			{
				var t = x == null ? null : x.GetType();
				if (t == null || (type != null && t != type)) { type = typeof(object); break; }
				type = t;
			}
			var array = Array.CreateInstance(type ?? typeof(object), items.Count);
			for (int k = 0; k < items.Count; ++k) array.SetValue(items[k], k);
			return array;
		}
	}

	public static class JsonConvert
	{
		static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static string SerializeObject(object value)
		{
			return JsonSerializer.Serialize(value, s_options);
		}
	}
}
