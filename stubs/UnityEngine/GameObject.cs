// Stand-in for Unity's UnityEngine.GameObject: components, activity, scene membership, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> Components = new List<Component>();
		internal SceneData sceneData;
		internal bool active = true;

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			Engine.AddRoot(this);
			foreach (var t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			AddComponentRaw(typeof(Transform));
		}

		public Transform transform { get { return (Transform)Components[0]; } }

		public GameObject gameObject { get { return this; } }

		public Scene scene { get { return new Scene(transform.root.gameObject.sceneData); } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy { get { return active && !isAsset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			Engine.ActivityChanged(this, was);
		}

		internal Component AddComponentRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			if (c is Transform t && Components.Count > 0) {
				var old = transform;
				t.CopyFrom(old);
				Components[0] = t;
				old.destroyed = true;
			} else {
				Components.Add(c);
			}
			return c;
		}

		public Component AddComponent(Type type)
		{
			var c = AddComponentRaw(type);
			Engine.Added(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public T GetComponent<T>() { return Components.OfType<T>().FirstOrDefault(); }

		public Component GetComponent(Type type) { return Components.FirstOrDefault(type.IsInstanceOfType); }

		public T[] GetComponents<T>() { return Components.OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Descendants(includeInactive).SelectMany(g => g.Components.OfType<T>()).ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy || isAsset)
					foreach (var c in t.gameObject.Components.OfType<T>())
						return c;
			return default(T);
		}

		/// <summary>This object and every object below it, in hierarchy order.</summary>
		internal IEnumerable<GameObject> Descendants(bool includeInactive = true)
		{
			if (!includeInactive && !activeInHierarchy && !isAsset) yield break;
			yield return this;
			foreach (var child in transform.children.ToArray())
				foreach (var g in child.gameObject.Descendants(includeInactive))
					yield return g;
		}

		/// <summary>
		/// Matches the whole name only; Unity also reads a name containing '/' as a path through
		/// the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (var go in Engine.AllSceneObjects())
				if (go.activeInHierarchy && go.name == name)
					return go;
			return null;
		}
	}
}
