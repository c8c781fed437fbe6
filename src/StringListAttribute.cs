/*
 * Base attribute whose subclasses supply GetList, the option list DebugParameterMenu shows for a
 * parameter. The helpers return the sorted names of all loaded objects of type T, or the first
 * object with an exact name, else null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class StringListAttribute : System.Attribute
{
	public abstract List<string> GetList();

	public static List<string> GetResourcesObjectList<T>() where T : UnityEngine.Object
	{
		return Resources.FindObjectsOfTypeAll<T>().Select( d => d.name ).OrderBy( s => s ).ToList();
	}

	public static T GetResourcesObject<T>( string name ) where T : UnityEngine.Object
	{
		return Resources.FindObjectsOfTypeAll<T>().FirstOrDefault( t => t.name == name );
	}
}
