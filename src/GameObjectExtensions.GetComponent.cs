using UnityEngine;

public static partial class GameObjectExtensions
{
	/// <summary>
	/// The first TComponent on this object or below it whose object is called name, or null.
	/// </summary>
	public static TComponent GetComponent<TComponent>(this GameObject go, string name, bool includeInactive) where TComponent : Component
	{
		foreach (TComponent comp in go.GetComponentsInChildren<TComponent>(includeInactive))
		{
			if (comp.gameObject.name == name)
			{
				return comp;
			}
		}
		return null;
	}
}
