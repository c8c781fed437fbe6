/*
 * Holds a public list of log strings and a line limit that defaults to 2000.
 */
using System.Collections.Generic;
using UnityEngine;

class DebugLog : MonoBehaviour
{
	public List<string> log = new List<string>();
	public int MaxLines = 2000;

	public void Add(string s)
	{
	}
}
