/*
 * Plays sound effects from a SoundClipDictionary through pools of AudioSources split into voice
 * groups, each used round-robin. Persistent instances are registered by GameObject name in a
 * static dictionary. A later persistent object with the same name destroys itself in Awake, so the
 * first one survives scene loads. initialize builds the groups, Release tears them down, and
 * UpdateSoundClipDictionary does both with new clips. Volumes follow App.appConfig.
 */
using UnityEngine;

public class SoundSE : MonoBehaviour
{
	/// <summary>
	/// seIdx is the next source to use in se; Play advances it and wraps to 0.
	/// </summary>
	private struct VoiceGroup
	{
		internal AudioSource[] se;
		internal int seIdx;
	}
	
	private VoiceGroup[] group;
	/// <summary>
	/// Maps a clip index to its voice group; null means every clip uses group 0.
	/// </summary>
	private int[] groupIndex;
	
	public bool persistent;
	public SoundClipDictionary sndClips;

	void Awake()
	{
		if (_instance == null) {
			_instance = new System.Collections.Generic.Dictionary<string, SoundSE>();
		}
		
		if (persistent)
		{
			if (_instance.ContainsKey(gameObject.name))
			{
				GameObject.Destroy(this.gameObject);
				return;
			}
		}
		
		initialize();
		
		if (persistent)
		{
			GameObject.DontDestroyOnLoad(this.gameObject);
			_instance.Add(gameObject.name, this);
		}
	}
	
	void OnDestroy()
	{
		if (_instance != null) {
			if (persistent == true) {
				// The identity check keeps a duplicate being destroyed from unregistering the
				// surviving instance of the same name.
				if (_instance.ContainsKey(gameObject.name) == true && _instance[gameObject.name] == this) {
					_instance.Remove(gameObject.name);
				}
			}
		}
	}


	public void Release()
	{
		StopAllCoroutines();

		if (group != null) {
			for (int i = 0; i < group.Length; i++) {
				for (int j = 0; j < group[i].se.Length; j++) {
					group[i].se[j].Stop();
					group[i].se[j].clip = null;
				}
			}
			group = null;
		}

		release_resources();
	}
	
	public void UpdateAppVolumeSetting()
	{
		AppConfig cfg = App.appConfig;
		
		if (cfg == null) return;
		// Before initialize has built groups there is nothing to set.
		if (group == null) return;
		
		if (cfg.switchSE == true) {
			for (int i = 0; i < group.Length; i++) {
				for (int j = 0; j < group[i].se.Length; j++) {
					// CalcConfigToVolume returns its input unchanged, so the config value is used
					// as the volume directly.
					group[i].se[j].volume = SoundBGM.CalcConfigToVolume(cfg.volumeSE);
				}
			}
		} else {
			for (int i = 0; i < group.Length; i++) {
				for (int j = 0; j < group[i].se.Length; j++) {
					group[i].se[j].volume = 0.0f;
				}
			}
		}
	}

	void initialize()
	{
		if (sndClips == null) { 
			return;
		}
		
		// Fallback: one group holding every AudioSource already on the object, adding one if there
		// are none.
		if (sndClips.voiceGroup == null || sndClips.voiceSources == null
		   || sndClips.voiceGroup.Length <= 0) {
			group = new VoiceGroup[1];
			group[0] = default(VoiceGroup);
			group[0].se = GetComponents<AudioSource>();
			if (group[0].se.Length <= 0) {
				group[0].se = new AudioSource[] { gameObject.AddComponent<AudioSource>() };
			}
			group[0].seIdx = 0;
			groupIndex = null;
		} else {
			groupIndex = sndClips.voiceGroup;
			var voicesrc = sndClips.voiceSources;
			var gobj = gameObject;
			
			group = new VoiceGroup[voicesrc.Length];
			
			for (int i = 0; i < group.Length; i++) {
				group[i] = default(VoiceGroup);
				group[i].seIdx = 0;
				// voiceSources[i] is the pool size of group i; e.g. {2, 1} makes two sources in
				// group 0 and one in group 1.
				group[i].se = new AudioSource[voicesrc[i]];
				
				for (int j = 0; j < voicesrc[i]; j++) {
					var voiceobj = gobj.AddComponent<AudioSource>();
					voiceobj.playOnAwake = false;
					group[i].se[j] = voiceobj;
				}
			}
		}
		
		UpdateAppVolumeSetting();
	}

	public void UpdateSoundClipDictionary(SoundClipDictionary dic)
	{
		Release();
		sndClips = dic;
		initialize();
	}

	public void Play(GameSE seidx)
	{
		int idx = (int)seidx;
		
		Play(idx, false);
	}
	
	public void Play(BossVoiceCommon seidx)
	{
		int idx = (int)seidx;
		
		Play(idx, false);
	}
	
	public void Play(MenuSE seidx)
	{
		int idx = (int)seidx;
		
		if (idx == (int)MenuSE.NONE)
			return;
		
		Play(idx, false);
	}
	
	public void Play(int idx, bool loop)
	{
		if (sndClips == null) {
			return;
		}
		
		int grpidx = 0;
		
		if (groupIndex != null) {
			grpidx = groupIndex[idx];
		}
		
		// Round-robin: in a group of 3 sources plays use 0, 1, 2, 0, so the fourth play stops and
		// reuses the first source.
		var source = group[grpidx].se[group[grpidx].seIdx];
		
		// An index past soundClips plays nothing and leaves seIdx where it was.
		if (idx < sndClips.soundClips.Length) {
			source.Stop();
			source.clip = sndClips.soundClips[idx];
			source.loop = loop;
			source.Play();
			
			// VoiceGroup is a struct, so the array element is modified in place; incrementing a
			// local copy would be lost.
			group[grpidx].seIdx++;
			if (group[grpidx].seIdx >= group[grpidx].se.Length) {
				group[grpidx].seIdx = 0;
			}
		}
	}

	public void Stop()
	{
		for (int i = 0; i < group.Length; i++) {
			for (int j = 0; j < group[i].se.Length; j++) {
				group[i].se[j].Stop();
			}
		}
	}


	void release_resources()
	{
		sndClips = null;
		group = null;
		groupIndex = null;
		
		AudioSource[] sources = GetComponents<AudioSource>();
		if (sources != null) {
			for (int i = 0; i < sources.Length; i++) {
				// Removes every AudioSource on the object, so a later fallback initialize finds
				// none and adds a fresh one.
				DestroyImmediate(sources[i]);
			}
		}
	}
	
	static System.Collections.Generic.Dictionary<string, SoundSE> _instance;
	
	public static SoundSE GetMenuSEObjectInScene()
	{
		GameObject find1_gameobj = GameObject.FindGameObjectWithTag("soundse_menu");
		if (find1_gameobj == null) return null;
		
		return find1_gameobj.GetComponent<SoundSE>();
	}
}
