// Stand-in for Fabric's Answers and Crashlytics: what the game reports is logged.
using UnityEngine;

namespace Fabric.Answers
{
	public static class Answers
	{
		public static void LogCustom(string eventName) => Debug.Log("Answers.LogCustom " + eventName);
	}
}

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		public static void SetUserIdentifier(string identifier) => Debug.Log("Crashlytics.SetUserIdentifier " + identifier);
	}
}
