/*
 * Every logging method here has an empty body, so calls to them print nothing.
 */
using UnityEngine;

public static class SsDebugLog
{
	public static void Close()
	{
	}

	public static void Printf( string format, params object[] objs )
	{
	}

	public static void Print( string str ){}

	public static void PrintLn( string str ){}
}
