/*
 * A sound set asset: the clips by index, the voice group of each clip, and how many sources each
 * voice group has.
 */
using UnityEngine;

public class SoundClipDictionary : ScriptableObject
{
	public AudioClip[] soundClips;
	public int[] voiceGroup;
	public int[] voiceSources;
}
