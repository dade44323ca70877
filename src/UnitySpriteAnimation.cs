/*
 * An effect sprite: SpriteActive shows or hides it, Play(index) plays that animation, and Stop
 * stops it.
 */
using UnityEngine;

public class UnitySpriteAnimation : MonoBehaviour
{
	private bool spriteActive = true;
	private int playIndex = -1;

	public bool SpriteActive
	{
		get { return spriteActive; }
		set {
			spriteActive = value;
			var r = GetComponent<Renderer>();
			if (r != null) {
				r.enabled = value;
			}
		}
	}

	public void Play(int index)
	{
		playIndex = index;
	}

	public void Stop()
	{
		playIndex = -1;
	}
}
