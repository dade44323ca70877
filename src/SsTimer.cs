/*
 * Measures wall-clock intervals from one shared start time: StartTimer records it, and EndTimer
 * logs or ElapsedTime returns the milliseconds since then, so overlapping measurements overwrite
 * each other.
 */
using UnityEngine;

public class SsTimer
{
	private static float _startTime;

	public static void StartTimer()
	{
		_startTime = Time.realtimeSinceStartup;
	}

	public static void EndTimer( string label )
	{
		float 	time;
	
		time = ( Time.realtimeSinceStartup - _startTime ) * 1000.0f;
		
		Debug.Log( label + ": " + time.ToString( "F4" ) + "msec" );
	}
	
	public static float ElapsedTime()
	{
		return ( Time.realtimeSinceStartup - _startTime ) * 1000.0f;
	}
}
