/*
 * Extension methods on Transform for hierarchy work: building a slash-separated path, depth-first
 * name searches, gathering numbered objects and removing all children.
 */
using System;
using UnityEngine;

public static class TransformExtensions
{
	
	public static string GetPath(this Transform current, Transform relativeTo)
	{
		// Recursion stops at relativeTo, which adds no segment: B under A under root, relative to
		// root, gives "/A/B"; if relativeTo is not an ancestor the path starts at the top-level
		// object.
		if (current == relativeTo)
		{
			return string.Empty;
		}
		
		if (current.parent == null)
		{
			return "/" + current.name;
		}
		return current.parent.GetPath(relativeTo) + "/" + current.name;
	}
	
	public static Transform Search(this Transform target, string name, bool ignoreCase = false)
	{
		// Names are first compared trimmed and case-sensitive, checking this transform before its
		// children, so the first depth-first match wins; the case-insensitive check does not trim.
		if (target.name.Trim() == name.Trim())
		{
			return target;
		}
		
		if (ignoreCase && string.Equals(target.name, name, System.StringComparison.InvariantCultureIgnoreCase))
		{
			return target;
		}
		
		for (var i = 0; i < target.childCount; ++i)
		{
			var result = target.GetChild(i).Search(name, ignoreCase);
			if (result != null)
			{
				return result;
			}
		}
		
		return null;
	}
	
	public static TComponent Search<TComponent>(this Transform target, string name) where TComponent : Component
	{
		// A name match without the component keeps searching below it.
		if (target.name.Trim() == name.Trim())
		{
			var component = target.GetComponent<TComponent>();
			
			if (component != null)
			{
				return component;
			}
		}
		
		for (var i = 0; i < target.childCount; ++i)
		{
			var result = target.GetChild(i).Search<TComponent>(name);
			if (result != null)
			{
				return result;
			}
		}
		
		return null;
	}
	
	public static System.Collections.Generic.List<Transform> SearchList(this Transform target, string name, bool ignoreCase = false)
	{
		int i = 0;
		System.Collections.Generic.List<Transform> results = null;
		Transform currResult = null;
		// Tries name0, name1 and so on until one is missing, so with Slot0, Slot1 and Slot3 only
		// two are returned; the result is null, not an empty list, when name0 is absent.
		do {
			currResult = target.Search(name + i.ToString(), ignoreCase);
			if (currResult != null) {
				if (results == null) {
					results = new System.Collections.Generic.List<Transform>();
				}
				results.Add(currResult);
			}
			i++;
		} while (currResult != null);

		return results;
	}
	
	public static void DeleteAllChildren(this Transform transform)
	{
		while (transform.childCount > 0)
		{
			var child = transform.GetChild(0);
			UnityEngine.Object.Destroy(child.gameObject);
			// Destroy takes effect at frame end, so detaching is what lowers childCount and lets
			// the loop finish.
			child.SetParent(null);
		}
	}
}
