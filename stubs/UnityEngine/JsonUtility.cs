// Stand-in for Unity's JsonUtility (serialized fields of [Serializable] types, enums as numbers), written for this project (not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			var t = obj.GetType();
			if (t.IsPrimitive || t.IsEnum || obj is string || t.IsArray || Cloner.IsListType(t)) return "{}";
			var sb = new StringBuilder();
			WriteObject(sb, obj, 0);
			return sb.ToString();
		}

		static void WriteObject(StringBuilder sb, object obj, int depth)
		{
			sb.Append('{');
			bool first = true;
			foreach (var f in Cloner.SerializedFields(obj.GetType()))
			{
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, f.Name);
				sb.Append(":");
				WriteValue(sb, f.GetValue(obj), f.FieldType, depth);
			}
			sb.Append('}');
		}
		static void WriteValue(StringBuilder sb, object v, Type type, int depth)
		{
			if (type.IsEnum) { sb.Append(Convert.ToInt64(v, Inv).ToString(Inv)); return; }
			switch (v)
			{
				case bool b: sb.Append(b ? "true" : "false"); return;
				case float f: sb.Append(Num(f.ToString("R", Inv))); return;
				case double d: sb.Append(Num(d.ToString("R", Inv))); return;
				case string s: WriteString(sb, s); return;
				case char ch: sb.Append(((int)ch).ToString(Inv)); return;
			}
			if (type.IsPrimitive || type == typeof(decimal)) { sb.Append(Convert.ToString(v, Inv)); return; }
			if (type == typeof(string)) { WriteString(sb, ""); return; }
			if (typeof(Object).IsAssignableFrom(type)) { sb.Append("{\"instanceID\":").Append((v as Object)?.GetInstanceID() ?? 0).Append('}'); return; }
			if (type.IsArray || Cloner.IsListType(type))
			{
				var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				sb.Append('[');
				bool first = true;
				if (v != null)
					foreach (var e in (IEnumerable)v)
					{
						if (!first) sb.Append(',');
						first = false;
						WriteValue(sb, e, et, depth);
					}
				sb.Append(']');
				return;
			}
			if (v == null && depth < 7) { try { v = Activator.CreateInstance(type, true); } catch (Exception) { } }
			if (v == null || depth >= 7) { sb.Append("{}"); return; }
			WriteObject(sb, v, depth + 1);
		}
		static string Num(string s) => s.Contains(".") || s.Contains("E") || s.Contains("N") || s.Contains("I") ? s : s + ".0";
		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s ?? "")
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("X4")); else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			object obj;
			try { obj = Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { obj = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
			Overwrite(json, obj);
			return obj;
		}
		static void Overwrite(string json, object obj)
		{
			JsonDocument doc;
			try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
			using (doc)
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
				Populate(obj, doc.RootElement);
			}
		}
		static void Populate(object obj, JsonElement e)
		{
			foreach (var f in Cloner.SerializedFields(obj.GetType()))
				if (e.TryGetProperty(f.Name, out var v))
				{
					if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(obj, Read(v, f.FieldType, f.GetValue(obj)));
				}
		}
		static object Read(JsonElement v, Type t, object current)
		{
			try
			{
				if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? "" : v.GetRawText();
				if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
				if (t.IsEnum)
				{
					if (v.ValueKind == JsonValueKind.String) return Enum.Parse(t, v.GetString(), true);
					return Enum.ToObject(t, v.GetInt64());
				}
				if (t == typeof(char)) return v.ValueKind == JsonValueKind.String ? (v.GetString() + "\0")[0] : (char)v.GetInt32();
				if (t.IsPrimitive || t == typeof(decimal))
				{
					if (v.ValueKind == JsonValueKind.String) return Convert.ChangeType(double.Parse(v.GetString(), Inv), t, Inv);
					if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) return Convert.ChangeType(v.ValueKind == JsonValueKind.True ? 1 : 0, t, Inv);
					if (t == typeof(float)) return (float)v.GetDouble();
					if (t == typeof(double)) return v.GetDouble();
					if (t == typeof(long)) return v.GetInt64();
					if (t == typeof(ulong)) return v.GetUInt64();
					if (t == typeof(decimal)) return v.GetDecimal();
					return Convert.ChangeType(v.TryGetInt64(out long l) ? l : (long)v.GetDouble(), t, Inv);
				}
				if (t.IsArray || Cloner.IsListType(t))
				{
					var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
					var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
					if (v.ValueKind == JsonValueKind.Array)
						foreach (var item in v.EnumerateArray()) list.Add(Read(item, et, null));
					if (!t.IsArray) return list;
					var arr = Array.CreateInstance(et, list.Count);
					list.CopyTo(arr, 0);
					return arr;
				}
				if (v.ValueKind != JsonValueKind.Object) return current;
				object obj;
				try { obj = Activator.CreateInstance(t, true); }
				catch (MissingMethodException) { obj = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
				Populate(obj, v);
				return obj;
			}
			catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is OverflowException || ex is ArgumentException || ex is InvalidCastException)
			{
				return current;
			}
		}
	}
}
