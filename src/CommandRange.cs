/*
 * Attribute that holds a float Min and Max, stored as given.
 */
using UnityEngine;
using System;


public class CommandRange : System.Attribute {

	public float Min;
	public float Max;

	public CommandRange(float min, float max)
	{
		Min = min;
		Max = max;
    }
}
