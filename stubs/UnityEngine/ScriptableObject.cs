// Stand-in for Unity's ScriptableObject and StateMachineBehaviour.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var so = (T)Activator.CreateInstance(typeof(T), true);
			so.name = string.Empty;
			Engine.Loaded(so);
			return so;
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
	}
}
