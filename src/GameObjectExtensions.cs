/*
 * Extension methods on GameObject for finding, adding and acting on components across an object's
 * hierarchy, printing or visiting that hierarchy, and setting UI Image sprites or fill on a named
 * descendant. Most component queries go through GetComponentsInSelfOrChildren, which merges the
 * object's own components with its descendants' and drops duplicates; the Where and ForEach
 * helpers filter or iterate that array. The Image setters pass a lambda to DoOnComponent, which
 * looks the component up by name and logs an error on a miss. GetString and Visit recurse
 * depth-first over children and share one depth-limit rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameObjectExtensions
{
	public static TComponent AddComponent<TComponent>(this GameObject go, TComponent toAdd) where TComponent : Component
	{
		// A fresh component of the same type is added, and the result of GetCopyOf on it is cast
		// back with as, so a result of another type comes back as null.
		return go.AddComponent<TComponent>().GetCopyOf(toAdd) as TComponent;
	}
	
	public static TComponent EnsureComponent<TComponent>(this GameObject go) where TComponent : Component
	{
		TComponent component = go.GetComponent<TComponent>();
		// Unity's bool conversion treats a destroyed component as missing too, so one is added in
		// that case as well.
		if (!component)
		{
			component = go.AddComponent<TComponent>();
		}
		return component;
	}

	public static void ForEachComponent<TComponent>(this GameObject go, Action<TComponent> action, bool includeInactive = false) where TComponent : Component
	{
		foreach (TComponent f in go.GetComponentsInSelfOrChildren<TComponent>(includeInactive))
		{
			action(f);
		}
	}
	public static void DoForParents<T>(this GameObject go, Action<T> action)
	{
		// Starts at the parent, so the object's own components are skipped, and climbs until the
		// root's parent is null.
		for (var p = go.transform.parent; p != null; p = p.parent)
		{
			foreach (T f in p.GetComponents<T>())
			{
				action(f);
			}
		}
	}

	public static void Print(this GameObject go, string header = "")
	{
		// An empty header adds nothing, while a non-empty one gets its own line above the tree.
		if (header != string.Empty)
			header += "\n";
		Debug.Log(header + go.GetString());
	}

	public static TComponent[] GetComponentsWhere<TComponent>(this GameObject go, Func<TComponent, bool> predicate, bool includeInactive = false) where TComponent : Component
	{
		var components = go.GetComponentsInSelfOrChildren<TComponent>(includeInactive);
		return components.Where(predicate).ToArray();
	}

	public static TComponent GetComponentWhere<TComponent>(this GameObject go, Func<TComponent, bool> predicate, bool includeInactive = false) where TComponent : Component
	{
		var components = go.GetComponentsInSelfOrChildren<TComponent>(includeInactive);
		// Returns the first match in merged order, with the object's own components before its
		// children's, or null if none match.
		return components.Where(predicate).FirstOrDefault();
	}

	public static TComponent GetComponentInSelfOrChildren<TComponent>(this GameObject go, bool includeInactive = false) where TComponent : Component
	{
		TComponent c = go.GetComponent<TComponent>();

		if (c)
		{
			return c;
		}

		return go.GetComponentInChildren<TComponent>(includeInactive);
	}

	public static TComponent GetComponentInParentSelfAndChildren<TComponent>(this GameObject go, bool includeInactive = false) where TComponent : Component
	{
		// Only the default includeInactive is accepted, because the loop below never passes it on.
		System.Diagnostics.Contracts.Contract.Assert(includeInactive == false);

		// ok, first look for any components in our parent and our parent's children
		// this includes our parent's and our grandparent
		var p = go.transform.parent;

		// if we have no parent, then start looking with ourselves
		if (p == null)
		{
			p = go.transform;
		}

		// Each step searches a whole ancestor subtree, so siblings are found before grandparents.
		// For root > A > go, A's subtree, including go, is searched before root's. Null comes back
		// if nothing matches up to the root.
		for (; p != null; p = p.parent)
		{
			TComponent pc = p.gameObject.GetComponentInChildren<TComponent>();

			if (pc)
			{
				return pc;
			}
		}

		return null;
	}

	public static TComponent[] GetComponentsInSelfOrChildren<TComponent>(this GameObject go, bool includeInactive = false) where TComponent : Component
	{
		List<TComponent> comps = go.GetComponents<TComponent>().ToList();

		comps.AddRange(go.GetComponentsInChildren<TComponent>(includeInactive).ToList());

		// The children search starts at the object itself, so its own components come twice.
		return comps.Distinct().ToArray();
	}
	
	// looks for component in self and children and then performs delegate
	// note: if not found and errorIfNotFound is set, then logs an error message
	// note: assumes doit is not null

	public static TComponent DoOnComponent<TComponent>(this GameObject go, string name, System.Action<TComponent> doit, bool errorIfNotFound = true, bool includeInactive = false) where TComponent : Component
	{
		TComponent comp = go.GetComponent<TComponent>(name, includeInactive);

		if (comp)
		{
			doit(comp);
		}
		else
		{
			if (errorIfNotFound)
			{
				Debug.LogError("could not find<" + typeof(TComponent) + "> with name<" + name + ">");
			}
		}

		// The component is returned whether found or not, so a miss gives the caller null after
		// the optional error log.
		return comp;
	}

	public static string GetString(this GameObject go, int depth = 0, char indenter = '-', int maxDepth = 0)
	{
		// Each line starts with depth copies of indenter, so depth 2 with '-' gives "--Name".
		string str = new String(indenter, depth) + go.name + "\n";

		// A maxDepth of 0 means no limit. Otherwise levels 0 to maxDepth-1 are listed, so maxDepth
		// 2 prints the object and its direct children.
		if (maxDepth > 0 && depth >= maxDepth - 1)
		{
			return str;
		}

		foreach (Transform child in go.transform)
		{
			str += child.gameObject.GetString(depth + 1, indenter, maxDepth);
		}
		return str;
	}

	public static void Visit(this GameObject go, Action<GameObject> nodeAction, int depth = 0, int maxDepth = 0)
	{
		// The node runs before its children, pre-order, and with maxDepth 1 only go itself is
		// visited.
		nodeAction(go);

		if (maxDepth > 0 && depth >= maxDepth - 1)
		{
			return;
		}

		foreach (Transform child in go.transform)
		{
			child.gameObject.Visit(nodeAction, depth + 1, maxDepth);
		}
	}

	public static GameObject Search(this GameObject target, string name, bool ignoreCase = false)
	{
		return target.SearchAll(ignoreCase, name);
	}
	public static GameObject SearchAll(this GameObject target, bool ignoreCase = false, params string[] names)
	{
		// Names are tried in order, the first hit wins, and null means none matched.
		foreach (string name in names)
		{
			Transform result = target.transform.Search(name, ignoreCase);
			if (result != null)
				return result.gameObject;
		}
		return null;
	}

	public static TComponent Search<TComponent>(this GameObject target, string name) where TComponent : Component
	{
		return target.transform.Search<TComponent>(name);
	}

	//===============================================
	//
	//		go.SkadiPrefab
	//
	//===============================================


	public static void LoadSkadiPrefabAsync(this GameObject go, SkadiPrefab skPfb, Action<GameObject> callBackOnDone)
	{
		if (skPfb)
		{
			skPfb.SetAssetAsync(callBackOnDone);
		}
		else
		{
			// callBackOnDone is not called in this case.
			Debug.LogError(__FUNCTION_._ + " - skPfb is null, cannot create model.");
		}
	}

	public static void SetImageOnComponentAsync(this GameObject go, string goName, SkadiSprite imageSK, Action<Image> onDone = null)
	{
		if (go != null)
		{
			GameObject goComp = go.Search(goName);
			Image image = goComp.GetComponent<Image>();
			// The Image stays hidden until the sprite arrives, then shows it before onDone runs. A
			// null go does nothing and never calls onDone.
			image.enabled = false;
			imageSK.SetAssetAsync((Sprite s) =>
			{
				image.sprite = s;
				image.enabled = true;

				if (onDone != null)
				{
					onDone(image);
				}
			});
		}
	}

	public static Image SetImageOnComponent(this GameObject go, string goName, Sprite image, bool includeInactive = false)
	{
		// errorIfNotFound is fixed at true, so a missing Image logs an error and returns null.
		return go.DoOnComponent<Image>(goName, i => { i.sprite = image; }, true, includeInactive);
	}

	public static Image SetFillOnComponent(this GameObject go, string goName, float fill, bool includeInactive = false)
	{
		return go.DoOnComponent<Image>(goName, i => { i.fillAmount = fill; }, true, includeInactive);
	}
}
