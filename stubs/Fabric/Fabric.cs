// Stand-in for Fabric's Answers and Crashlytics: what the game reports is logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fabric.Answers
{
	public static class Answers
	{
		/// <summary>
		/// Only logs the event and its attributes, where Fabric's Answers reports them.
		/// </summary>
		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null) =>
			Debug.Log("Answers.LogCustom " + eventName + string.Concat((customAttributes ?? new Dictionary<string, object>()).Select(a => " " + a.Key + "=" + a.Value)));
	}
}

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		public static void SetUserIdentifier(string identifier) => Debug.Log("Crashlytics.SetUserIdentifier " + identifier);
	}
}
