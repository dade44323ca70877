/*
 * Plays a group of NGUI tweens together after an initial delay, then replays them all after a
 * pause each time every tween has finished. Awake hooks every tween's finish callback and disables
 * the tweens, and Update runs the state machine.
 */
using UnityEngine;

public class TweenPeriod : MonoBehaviour
{
	public float period = 1;

	public float delay = 0;

	public UITweener[] tween;

	private int finishcount;

	/// <summary>
	/// State 0 waits out the delay, 1 restarts all tweens, 2 waits for their callbacks, and 3 waits
	/// out the period before returning to 1.
	/// </summary>
	private int state = 0;
	private float wait = 0;


	void Awake()
	{
		var callback = new EventDelegate.Callback( finished );

		for( int i=0 ; i<tween.Length ; i++)
		{
			tween[ i ].SetOnFinished( callback );
			tween[ i ].enabled = false;
		}
		finishcount = 0;

		state = 0;
		wait = 0;
	}
	

	void Update()
	{
		if( state == 0 )
		{
			wait += Time.deltaTime;
			if( wait < delay ) return;
			
			state = 1;
		}

		if( state == 1 )
		{
			finishcount = 0;
			for( int i=0 ; i<tween.Length ; i++)
			{
				tween[ i ].enabled = true;
				tween[ i ].ResetToBeginning();
			}
			wait = 0;
			state = 2;
		}

		if( state == 2 )
		{
			wait = 0;
		}

		if( state == 3 )
		{
			wait += Time.deltaTime;
			if( wait < period ) return;

			state = 1;
		}
	}

	private void finished()
	{
		finishcount++;

		// Moves to state 3 only after as many callbacks as there are tweens; with an empty array
		// the state stays at 2.
		if( finishcount >= tween.Length )
		{
			state = 3;
		}
	}
}
