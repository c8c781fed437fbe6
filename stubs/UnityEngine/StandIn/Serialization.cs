// Stand-in for Unity's serialization rules, used to copy objects on Instantiate and to fill assets from data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
	internal static class Serialization
	{
		static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

		internal static bool IsEngineBase(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
		}

		static bool IsStandIn(Type t) { return t.Assembly == typeof(Engine).Assembly; }

		/// <summary>The fields Unity would serialize: public or [SerializeField] ones of serializable types; every such field of a stand-in type.</summary>
		public static FieldInfo[] Fields(Type type)
		{
			if (cache.TryGetValue(type, out var fields)) return fields;
			var list = new List<FieldInfo>();
			for (var t = type; !IsEngineBase(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType)
						&& (f.IsPublic || IsStandIn(t) || f.IsDefined(typeof(SerializeField), true)))
						list.Add(f);
			return cache[type] = list.ToArray();
		}

		public static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return IsSerializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			return IsStandIn(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}
	}

	/// <summary>Object.Instantiate: copies serialized data, pointing references inside a copied hierarchy at the copies.</summary>
	internal static class Cloner
	{
		public static Object Clone(Object original, Transform parent)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Component c) {
				var root = (GameObject)Clone(c.gameObject, parent);
				return root.Components[c.gameObject.Components.IndexOf(c)];
			}
			if (original is GameObject go) return CloneHierarchy(go, parent);
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, null);
			copy.name = original.name + "(Clone)";
			if (copy is ScriptableObject so) Engine.Loaded(so);
			return copy;
		}

		static GameObject CloneHierarchy(GameObject original, Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			var root = Build(original, map);
			root.name = original.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
			if (parent != null) root.transform.SetParent(parent, false);
			else Engine.AddRoot(root);
			if (root.activeInHierarchy) Engine.Activate(root);
			return root;
		}

		static GameObject Build(GameObject src, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(src.name, false) { active = src.activeSelf };
			map[src] = copy;
			foreach (var c in src.Components) {
				var cc = c is Transform && !(c is RectTransform) ? copy.transform : copy.AddComponentRaw(c.GetType());
				map[c] = cc;
				if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
				// Only local position and scale (and a RectTransform's rect) reach the copy here;
				// Unity's Instantiate copies the whole transform, rotation included.
				if (c is Transform t) {
					copy.transform.localPosition = t.localPosition;
					copy.transform.localScale = t.localScale;
					if (t is RectTransform rt) ((RectTransform)cc).rect = rt.rect;
				}
			}
			foreach (Transform child in src.transform)
				Build(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (var f in Serialization.Fields(src.GetType()))
				f.SetValue(dst, Copy(f.GetValue(src), map));
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			switch (value) {
				// A null stays null in this stub; Unity's serializer cannot keep null in a field
				// of a serializable class, so Unity's copy gets a fresh empty instance there.
				case null: return null;
				case Object o: return map != null && map.TryGetValue(o, out var mapped) ? mapped : o;
				case string _: return value;
				case Array a: {
					var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map), i);
					return copy;
				}
				case IList list: {
					var copy = (IList)Activator.CreateInstance(list.GetType());
					foreach (var item in list) copy.Add(Copy(item, map));
					return copy;
				}
			}
			var type = value.GetType();
			if (type.IsValueType) return value;
			var obj = Activator.CreateInstance(type, true);
			CopyFields(value, obj, map);
			return obj;
		}
	}
}
