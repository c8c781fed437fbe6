using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The team's per-machine settings, one SelvavikUserData per person.
/// </summary>
public class SelvavikUserListData : ScriptableObject
{
	public List<SelvavikUserData> users = new List<SelvavikUserData>();

	private static SelvavikUserListData _instance;

	/// <summary>
	/// Loaded from Resources on first use.
	/// </summary>
	public static SelvavikUserListData Instance
	{
		get
		{
			if (_instance == null)
				_instance = Resources.Load("SelvavikUserListData") as SelvavikUserListData;
			return _instance;
		}
	}
}
