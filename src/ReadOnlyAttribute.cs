/*
 * Member-less PropertyAttribute marking serialized fields, as on Skadi's asset fields.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
    
}
