/*
 * A memberless PropertyAttribute that only marks the fields it is placed on.
 */
using UnityEngine;

public class TimeStringAttribute : PropertyAttribute
{
}
