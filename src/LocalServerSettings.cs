using UnityEngine;

/// <summary>
/// this script scriptable object make us control if we want to use local server or release server.
/// </summary>
public class LocalServerSettings : ScriptableObject {
	/// <summary>
	/// Serialized on the asset. Defaults to false unless set there.
	/// </summary>
	public bool useLocalServer;
}
