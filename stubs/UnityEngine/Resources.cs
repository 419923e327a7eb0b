// Stand-in for UnityEngine.Resources and TextAsset: loads from the Resources folder beside the running
// assembly. Text files (.xml, .txt, .csv, .json, .bytes) load as TextAsset; `<name>.prefab.json` files
// (the stand-in's own prefab form, see below) load as prefabs built with Host.Prefab; an image
// (.png, .jpg, ...) or font (.font, .ttf, .otf) placeholder file loads as a blank Texture2D, Sprite or
// Font of that name. Missing resources give null. Each loaded asset is cached per path.
//
// Prefab form (JSON; // comments and trailing commas allowed):
// { "name": "Actions", "tag": "Untagged", "layer": 0, "active": true,
//   "position": [0,0,0], "rotation": [0,0,0] (euler), "scale": [1,1,1],
//   "components": [ { "type": "GOData_Action", "enabled": true, "fields": { "skillId": "light01",
//       "damage": 10, "atkType": "PHYSICAL", "effects": [ { "effect": "hitstun", "duration": 0.2 } ],
//       "vfx": "Prefabs/HitVfx" } } ],
//   "children": [ { "name": "Child", ... } ] }
// Components are found by type name (or full name) in every loaded assembly. Fields are the
// serialized ones (public, or [SerializeField]): numbers, bools, strings, enums (by name or number),
// arrays and lists, nested [Serializable] classes and structs as objects, Vector2/3/4, Color,
// Quaternion and Rect as arrays ([x, y, z]) or objects; a field of an engine object type takes a
// Resources path. As in Unity, serialized strings, arrays, lists and [Serializable] class fields
// left out are never null (empty instead).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public partial class TextAsset
	{
		internal string textValue = string.Empty;
		internal byte[] bytesValue = new byte[0];
		public string text => textValue;
		public byte[] bytes => bytesValue;
		public override string ToString() => textValue;
	}

	public static partial class Host
	{
		static string resourcesFolder;
		/// <summary>Folder Resources.Load reads; defaults to "Resources" beside the running assembly.</summary>
		public static string ResourcesFolder
		{
			get { return resourcesFolder ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { resourcesFolder = value; Resources.ClearCache(); }
		}
	}

	public static class Resources
	{
		const string PrefabExt = ".prefab.json";
		static readonly string[] textExt = { ".xml", ".txt", ".csv", ".json", ".bytes" };
		static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };
		static readonly string[] fontExt = { ".font", ".ttf", ".otf" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static Resources() { Host.ResetExtras += ClearCache; }
		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string dir = Path.Combine(Host.ResourcesFolder, Path.GetDirectoryName(path.Replace('\\', '/')) ?? string.Empty);
			string stem = Path.GetFileName(path);
			foreach (string file in Files(dir).Where(f => string.Equals(Stem(f), stem, StringComparison.OrdinalIgnoreCase)))
			{
				Object found = LoadFile(file, systemTypeInstance);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>Every asset of type T directly in the folder, by file name.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Host.ResourcesFolder, path ?? string.Empty);
			List<T> all = new List<T>();
			foreach (string file in Files(dir)) if (LoadFile(file, typeof(T)) is T t) all.Add(t);
			return all.ToArray();
		}

		static IEnumerable<string> Files(string dir) =>
			Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();
		static string Stem(string file)
		{
			string name = Path.GetFileName(file);
			return name.EndsWith(PrefabExt, StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - PrefabExt.Length) : Path.GetFileNameWithoutExtension(name);
		}
		static bool Is(string file, string[] exts) => exts.Contains(Path.GetExtension(file).ToLowerInvariant());

		static Object LoadFile(string file, Type type)
		{
			string name = Stem(file);
			if (file.EndsWith(PrefabExt, StringComparison.OrdinalIgnoreCase))
			{
				GameObject go = (GameObject)Cached(file, typeof(GameObject), () => BuildPrefab(file, name));
				if (go == null) return null;
				if (type.IsAssignableFrom(typeof(GameObject))) return go;
				return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
			}
			if (Is(file, textExt) && type.IsAssignableFrom(typeof(TextAsset)))
				return Cached(file, typeof(TextAsset), () =>
				{
					byte[] data = File.ReadAllBytes(file);
					return new TextAsset { name = name, bytesValue = data, textValue = new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd() };
				});
			if (Is(file, imageExt))
			{
				if (type == typeof(Sprite)) return Cached(file, typeof(Sprite), () => new Sprite { name = name });
				if (type.IsAssignableFrom(typeof(Texture2D))) return Cached(file, typeof(Texture2D), () => new Texture2D { name = name });
			}
			if (Is(file, fontExt) && type.IsAssignableFrom(typeof(Font))) return Cached(file, typeof(Font), () => new Font { name = name });
			return null;
		}
		static Object Cached(string file, Type kind, Func<Object> make)
		{
			string key = file + "|" + kind.Name;
			if (cache.TryGetValue(key, out Object o) && o != null) return o;
			o = make();
			if (o != null) cache[key] = o;
			return o;
		}

		// ---- prefabs ----
		static GameObject BuildPrefab(string file, string name)
		{
			JsonElement root;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
					root = doc.RootElement.Clone();
			}
			catch (JsonException e) { Debug.LogError("Prefab " + file + " is not valid JSON: " + e.Message); return null; }
			return Host.Prefab(Str(root, "name") ?? name, go => Fill(go, root));
		}

		static string Str(JsonElement e, string key) => e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

		static void Fill(GameObject go, JsonElement e)
		{
			JsonElement v;
			if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (e.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3));
			if (e.TryGetProperty("rotation", out v)) go.transform.localRotation = Quaternion.Euler((Vector3)Convert(v, typeof(Vector3)));
			if (e.TryGetProperty("scale", out v)) go.transform.localScale = (Vector3)Convert(v, typeof(Vector3));
			if (e.TryGetProperty("components", out v))
				foreach (JsonElement ce in v.EnumerateArray())
				{
					string typeName = Str(ce, "type");
					Type type = FindType(typeName);
					if (type == null) { Debug.LogWarning("The referenced script (" + typeName + ") on prefab '" + go.name + "' is missing!"); continue; }
					Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
					if (ce.TryGetProperty("enabled", out JsonElement en) && c is Behaviour b) b.enabled = en.GetBoolean();
					if (ce.TryGetProperty("fields", out JsonElement fields)) FillFields(c, fields);
					Defaults(c, 0);
				}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement ce in v.EnumerateArray())
				{
					GameObject child = new GameObject(Str(ce, "name") ?? "GameObject");
					child.transform.SetParent(go.transform, false);
					Fill(child, ce);
				}
			if (e.TryGetProperty("active", out v)) go.SetActive(v.GetBoolean());
		}

		static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (types.TryGetValue(name, out Type found)) return found;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
				found = all.FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name));
				if (found != null) break;
			}
			if (found != null) types[name] = found;
			return found;
		}

		// ---- serialized fields ----
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral)
						yield return f;
		}

		static void FillFields(object target, JsonElement fields)
		{
			List<FieldInfo> all = SerializedFields(target.GetType()).ToList();
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				FieldInfo f = all.FirstOrDefault(x => x.Name == p.Name);
				if (f == null) { Debug.LogWarning("Prefab field " + target.GetType().Name + "." + p.Name + " is not a serialized field"); continue; }
				f.SetValue(target, Convert(p.Value, f.FieldType));
			}
		}

		static object Convert(JsonElement v, Type t)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.Number ? v.GetDouble() != 0 : v.GetBoolean();
			if (t.IsPrimitive)
				return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), CultureInfo.InvariantCulture) : v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t))
			{
				Object asset = Load(v.GetString(), t);
				if (asset == null) Debug.LogWarning("Prefab reference '" + v.GetString() + "' (" + t.Name + ") not found in Resources");
				return asset;
			}
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				Array a = Array.CreateInstance(et, v.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray()) a.SetValue(Convert(e, et), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement e in v.EnumerateArray()) list.Add(Convert(e, t.GetGenericArguments()[0]));
				return list;
			}
			object o = New(t);
			if (v.ValueKind == JsonValueKind.Array)
			{
				// Vector3, Color and other structs in short form: values in field order.
				FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray()) { if (i < fs.Length) fs[i].SetValue(o, Convert(e, fs[i].FieldType)); i++; }
			}
			else FillFields(o, v);
			if (!t.IsValueType) Defaults(o, 1);
			return o;
		}

		/// <summary>Unity never leaves serialized strings, arrays, lists and [Serializable] classes null.</summary>
		static void Defaults(object target, int depth)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type t = f.FieldType;
				object value = f.GetValue(target);
				if (value == null)
				{
					if (t == typeof(string)) f.SetValue(target, string.Empty);
					else if (t.IsArray && t.GetArrayRank() == 1 && Serializable(t.GetElementType())) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
					else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0])) f.SetValue(target, Activator.CreateInstance(t));
					else if (SerializableClass(t))
					{
						object o = New(t);
						Defaults(o, depth + 1);
						f.SetValue(target, o);
					}
				}
				else if (SerializableClass(t)) Defaults(value, depth + 1);
				else if (value is IList list && !(value is Array a && a.Rank > 1))
					foreach (object e in list) if (e != null && SerializableClass(e.GetType())) Defaults(e, depth + 1);
			}
		}
		/// <summary>A class without a parameterless constructor is made without running one, as Unity's serializer does.</summary>
		static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		static bool SerializableClass(Type t) => t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
			&& t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
		static bool Serializable(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| (t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false)) || SerializableClass(t);
	}
}
