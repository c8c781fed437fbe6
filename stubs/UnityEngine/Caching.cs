// Stand-in for Unity's UnityEngine.Caching: remembers which bundle versions UnityWebRequest.GetAssetBundle fetched.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Caching
	{
		internal static readonly HashSet<string> cached = new HashSet<string>();

		public static bool ready { get { return true; } }

		public static bool IsVersionCached(string url, int version) { return cached.Contains(version + " " + url); }

		public static bool ClearCache()
		{
			cached.Clear();
			return true;
		}
	}
}
