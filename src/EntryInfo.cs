/*
 * Holds one display row of rank, name, score and ID, each stored as a string.
 */
using UnityEngine;

public class EntryInfo
{
	public string rank;
	public string name;
	public string score;
	public string fbID;

	public EntryInfo( string rankP, string nameP, string scoreP, string fbIDP )
	{
		rank = rankP;
		name = nameP;
		score = scoreP;
		fbID = fbIDP;
	}
}
