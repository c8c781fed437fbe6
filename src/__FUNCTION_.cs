/*
 * Returns the name of a calling method by reading a stack frame, or "UNKNOWN FUNCTION" when none
 * is available.
 */
using System.Diagnostics;
using UnityEngine;

public static class __FUNCTION_
{
	/// <summary>
	/// Skipping two frames passes over GetMethodName and this getter, so the result names the
	/// method that read _, such as SetFill.
	/// </summary>
	public static string _ { get { return GetMethodName(2); } }

	public static string GetMethodName(int skipFrames)
	{
		StackFrame frame = new StackFrame(skipFrames);
		return frame != null &&
			   frame.GetMethod() != null &&
			   frame.GetMethod().Name != null
			   ? frame.GetMethod().Name
			   : "UNKNOWN FUNCTION";
	}
}
