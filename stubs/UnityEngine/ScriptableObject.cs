// Stand-in for Unity's ScriptableObject and StateMachineBehaviour.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = string.Empty;
			Engine.Loaded(so);
			return so;
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
	}
}
