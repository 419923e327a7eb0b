// Stand-in for Unity's JsonUtility: public and [SerializeField] fields of [Serializable] classes,
// arrays and lists, numbers, strings, bools and enums, as JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// Doesn't check that a field's class type is [Serializable], so fields Unity would skip
		/// are written and read here.
		/// </summary>
		static IEnumerable<FieldInfo> Serialized(Type t) => t.GetFields(Fields).Where(f => !f.IsInitOnly && f.GetCustomAttribute<NonSerializedAttribute>() == null
			&& (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null));

		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint) =>
			obj == null ? string.Empty : ToNode(obj).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });

		static JsonNode ToNode(object v)
		{
			switch (v)
			{
				// A null nested object is written as JSON null here; Unity has no null for
				// serialized classes and writes an object of default field values.
				case null: return null;
				case string s: return JsonValue.Create(s);
				case bool b: return JsonValue.Create(b);
				case Enum e: return JsonValue.Create(Convert.ToInt64(e, CultureInfo.InvariantCulture));
				case float f: return JsonValue.Create(f);
				case double d: return JsonValue.Create(d);
				case IConvertible c when v.GetType().IsPrimitive: return JsonValue.Create(Convert.ToInt64(c, CultureInfo.InvariantCulture));
				case IList list: return new JsonArray(list.Cast<object>().Select(ToNode).ToArray());
			}
			JsonObject o = new JsonObject();
			foreach (FieldInfo f in Serialized(v.GetType())) o[f.Name] = ToNode(f.GetValue(v));
			return o;
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			object target = Activator.CreateInstance(type, true);
			Fill(JsonNode.Parse(json), target);
			return target;
		}
		public static void FromJsonOverwrite(string json, object target) { Fill(JsonNode.Parse(json), target); }

		static void Fill(JsonNode node, object target)
		{
			if (!(node is JsonObject o)) return;
			foreach (FieldInfo f in Serialized(target.GetType()))
				if (o.TryGetPropertyValue(f.Name, out JsonNode value)) f.SetValue(target, FromNode(value, f.FieldType));
		}

		static object FromNode(JsonNode node, Type type)
		{
			if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(string)) return node.GetValue<string>();
			if (type == typeof(bool)) return node.GetValue<bool>();
			if (type.IsEnum) return Enum.ToObject(type, node.GetValue<long>());
			if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type, CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				JsonArray a = node.AsArray();
				Array arr = Array.CreateInstance(type.GetElementType(), a.Count);
				for (int i = 0; i < a.Count; i++) arr.SetValue(FromNode(a[i], type.GetElementType()), i);
				return arr;
			}
			if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonNode e in node.AsArray()) list.Add(FromNode(e, type.GetGenericArguments()[0]));
				return list;
			}
			object obj = Activator.CreateInstance(type, true);
			Fill(node, obj);
			return obj;
		}
	}
}
