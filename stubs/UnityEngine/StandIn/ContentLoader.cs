// Stand-in for Unity's asset loading: builds the assets under Assets/ (ScriptableObjects, prefabs, art placeholders) from JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine.StandIn
{
	/// <summary>
	/// A file holds one object: {"$type": class name, "name": ..., fields...}; a prefab is
	/// {"$type": "GameObject", "name", "active", "components": [...], "children": [...]}.
	/// A field holding a UnityEngine.Object is {"$ref": "bundle/asset"}, {"$ref": "Resources/path"},
	/// {"$ref": "#child/grandchild"} (an object of the same prefab; "#" is its root, ":Type" picks a
	/// component) or an inline object with its own "$type".
	/// </summary>
	internal static class ContentLoader
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static readonly List<Object> loaded = new List<Object>();
		static Dictionary<string, Type> types;
		static readonly JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

		static ContentLoader() { Engine.Resetting += () => { cache.Clear(); loaded.Clear(); }; }

		/// <summary>The asset in file path + ".json", loaded once; null if there is no such file.</summary>
		internal static Object Load(string path)
		{
			path = Path.GetFullPath(path);
			if (cache.TryGetValue(path, out var o) && o != null) return o;
			if (!File.Exists(path + ".json")) return null;
			try {
				using (var doc = JsonDocument.Parse(File.ReadAllText(path + ".json"), options))
					return Make(doc.RootElement, path, null);
			} catch (JsonException ex) {
				throw new JsonException(path + ".json: " + ex.Message, ex);
			}
		}

		/// <summary>Finishes op on a later frame, after running finish.</summary>
		internal static T Later<T>(T op, Action finish) where T : AsyncOperation
		{
			Engine.EachFrame(() => {
				try { finish(); } finally { op.done = true; }
				return true;
			});
			return op;
		}

		static Object Make(JsonElement e, string path, GameObject root)
		{
			var type = TypeOf(e);
			var fills = new List<Action>();
			Object o;
			if (type == typeof(GameObject)) {
				// A prefab's root takes the "name" given in its JSON, or "GameObject" without one.
				// A Unity prefab asset is named after its file instead.
				o = Build(e, null, fills);
			} else {
				o = (Object)Activator.CreateInstance(type, true);
				o.isAsset = true;
				o.name = path == null ? string.Empty : Path.GetFileName(path);
				fills.Add(() => Fill(o, e, root));
			}
			if (path != null) cache[path] = o;
			loaded.Add(o);
			for (int i = 0; i < fills.Count; i++) fills[i]();
			if (o is ScriptableObject so) Engine.Loaded(so);
			return o;
		}

		static GameObject Build(JsonElement e, GameObject root, List<Action> fills)
		{
			var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject", true);
			root = root ?? go;
			loaded.Add(go);
			if (e.TryGetProperty("components", out var cs))
				foreach (var c in cs.EnumerateArray()) {
					var type = TypeOf(c);
					var comp = type == typeof(Transform) ? go.transform : go.AddComponentRaw(type);
					loaded.Add(comp);
					fills.Add(() => Fill(comp, c, root));
				}
			if (e.TryGetProperty("children", out var children))
				foreach (var c in children.EnumerateArray())
					(c.TryGetProperty("$ref", out var r) ? Nested(r.GetString(), fills) : Build(c, root, fills)).transform.SetParent(go.transform, false);
			if (e.TryGetProperty("active", out var active) && !active.GetBoolean()) go.SetActive(false);
			return go;
		}

		/// <summary>A child {"$ref": "bundle/asset" or "Resources/path"}: a copy of that prefab (a prefab instance), whose "#" refs are to itself.</summary>
		static GameObject Nested(string path, List<Action> fills)
		{
			var file = Path.Combine(path.StartsWith("Resources/") ? Engine.DataPath : Application.streamingAssetsPath, path) + ".json";
			return Build(JsonDocument.Parse(File.ReadAllText(file), options).RootElement, null, fills);
		}

		/// <summary>Sets the serialized fields, and settable properties of stand-in classes, that e names.</summary>
		internal static void Fill(object obj, JsonElement e, GameObject root)
		{
			var type = obj.GetType();
			foreach (var p in e.EnumerateObject()) {
				if (p.Name.StartsWith("$")) continue;
				bool named = p.Name == "name" && obj is Object && !(obj is Component);
				if (named) ((Object)obj).name = p.Value.GetString();
				var f = Serialization.Fields(type).FirstOrDefault(x => x.Name == p.Name);
				var prop = f != null ? null : type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
					.FirstOrDefault(x => x.Name == p.Name && x.CanWrite && x.DeclaringType.Assembly == typeof(Object).Assembly);
				try {
					if (f != null) f.SetValue(obj, Value(p.Value, f.FieldType, root, f.GetValue(obj)));
					else if (prop != null) prop.SetValue(obj, Value(p.Value, prop.PropertyType, root, prop.CanRead ? prop.GetValue(obj) : null));
					else if (!named) Debug.LogWarning("Content: " + type.Name + " has no field " + p.Name);
				} catch (Exception ex) {
					throw new JsonException(type.Name + "." + p.Name + ": " + ex.Message, ex);
				}
			}
			Defaults(obj, 0);
		}

		/// <summary>As Unity's serializer, leaves no serialized string, list or [Serializable] object null.</summary>
		static void Defaults(object obj, int depth)
		{
			foreach (var f in Serialization.Fields(obj.GetType())) {
				var t = f.FieldType;
				// Null fields are filled only through nesting depth 6 here, while Unity's
				// serializer goes down to its depth limit of 10.
				if (f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(t) || depth > 6) continue;
				object value = t == typeof(string) ? string.Empty
					: t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
					: t.IsClass && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
				if (value == null) continue;
				if (!(value is string) && !(value is IList)) Defaults(value, depth + 1);
				f.SetValue(obj, value);
			}
		}

		static object Value(JsonElement e, Type type, GameObject root, object current)
		{
			if (e.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			string text = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (type.IsEnum) return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, e.GetInt64()) : Enum.Parse(type, text);
			if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(type)) return Reference(e, type, root);
			if (type.IsArray || typeof(IList).IsAssignableFrom(type)) {
				var item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
				foreach (var x in e.EnumerateArray()) list.Add(Value(x, item, root, null));
				if (!type.IsArray) return list;
				var array = Array.CreateInstance(item, list.Count);
				list.CopyTo(array, 0);
				return array;
			}
			if (e.TryGetProperty("$type", out _)) type = TypeOf(e);
			var obj = current != null && current.GetType() == type ? current : Activator.CreateInstance(type, true);
			Fill(obj, e, root);
			return obj;
		}

		static Object Reference(JsonElement e, Type type, GameObject root)
		{
			Object o;
			if (e.TryGetProperty("$ref", out var r)) {
				string path = r.GetString();
				if (path.StartsWith("#")) {
					var parts = path.Substring(1).Split(':');
					var t = root == null ? null : parts[0] == "" ? root.transform : root.transform.Find(parts[0]);
					o = t == null ? null : parts.Length > 1 ? t.GetComponent(FindType(parts[1])) : t.gameObject;
				} else if (path.StartsWith("Resources/")) {
					o = Resources.Load(path.Substring(10));
				} else {
					o = Load(Path.Combine(Application.streamingAssetsPath, path));
				}
				if (o == null) Debug.LogError("Content: nothing at $ref " + path);
			} else {
				o = Make(e, null, root);
			}
			if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) o = go.GetComponent(type);
			if (o is Component c && type == typeof(GameObject)) o = c.gameObject;
			if (o == null || type.IsInstanceOfType(o)) return o;
			Debug.LogError("Content: " + o.name + " is no " + type.Name);
			return null;
		}

		static Type TypeOf(JsonElement e)
		{
			if (!e.TryGetProperty("$type", out var t)) throw new JsonException("no $type");
			return FindType(t.GetString()) ?? throw new JsonException("unknown or ambiguous $type " + t.GetString());
		}

		/// <summary>A class of the game or the stand-ins by name, or by full name where the name is taken twice.</summary>
		static Type FindType(string name)
		{
			if (types == null) {
				try { Assembly.Load("Elevenz"); } catch (IOException) { }
				var all = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Elevenz" || a.GetName().Name == "Stubs")
					.SelectMany(a => a.GetTypes()).Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains("<")).ToList();
				types = all.GroupBy(t => t.Name).Where(g => g.Count() == 1).ToDictionary(g => g.Key, g => g.First());
				foreach (var t in all) types[t.FullName.Replace('+', '.')] = t;
			}
			return types.TryGetValue(name, out var type) ? type : null;
		}
	}
}
