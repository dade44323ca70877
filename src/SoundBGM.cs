using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class SoundBGM : MonoBehaviour
{
	[System.Serializable]
	public class BGMSet
	{
		public string introFilename;
		public string loopFilename;
		public float gapTimeOffsetIOS;
		public float gapTimeOffsetAndroid;
		public float gapTimeOffsetWindows;
		public float endTime;
	}

	public BGMSet[] bgmFileName;
	public bool autoPlay = true;

	public bool playAtStart = true;
	public float fadeTime = 0.5f;

	private float fadeProcTime;

	public LoadState loadState { get; private set; }
	public static SoundBGM Instance { get; private set; }
	
	internal class PlayAudioSource
	{
		public AudioSource[] source {
			get;
			set;
		}
		public AudioClip[] clip {
			get;
			set;
		}
		public BGMSet bgmSet {
			get;
			set;
		}
		public bool loop {
			get;
			set;
		}

		public PlayAudioSource()
		{
			source = null;
			clip = null;
			bgmSet = null;
			loop = false;
		}

		public void Play()
		{
			int idx = 0;

			for (int i = 0; i < clip.Length; i++) {
				if (clip[i] != null) {
					source[idx].clip = clip[i];
					source[idx].loop = false;
					idx++;
				}
			}

			if (idx == 1) {
				source[0].loop = loop;
				source[0].Play();
			} else {
				float wt = clip[0].length;
				
				source[0].loop = false;
				source[0].Play();

				source[1].loop = loop;
#if UNITY_IPHONE
				source[1].PlayScheduled(AudioSettings.dspTime + wt + bgmSet.gapTimeOffsetIOS);
#elif UNITY_ANDROID
				source[1].PlayScheduled(AudioSettings.dspTime + wt + bgmSet.gapTimeOffsetAndroid);
#else
				source[1].PlayScheduled(AudioSettings.dspTime + wt + bgmSet.gapTimeOffsetWindows);
#endif
			}
		}

		public void Stop()
		{
			for (int i = 0; i < source.Length; i++) {
				source[i].Stop();
			}
		}

		public float volume {
			get {
				return source[0].volume;
			}
			set {
				for (int i = 0; i < source.Length; i++) {
					source[i].volume = value;
				}
			}
		}

		public bool isPlaying {
			get {
				for (int i = 0; i < source.Length; i++) {
					if (source[i].isPlaying == true) {
						return true;
					}
				}
				return false;
			}
		}
		
		public float PlayBackPosition {
			get {
				float pos = 0.0f;
				for (int i = 0; i < source.Length; i++) {
					if (source[i].isPlaying == true) {
						pos += source[i].time;
						break;
					}
					
					pos += source[i].clip.length;
				}

				return pos;
			}
		}
	}
	
	private PlayAudioSource bgm;
	private AudioClip[] loadedClip;

	private int loadIndex;
	private int loadIndex_nextqueue;

	private PlayAudioSource bgmSub;
	private AudioClip[] loadedClipSub;

	class SubSoundState
	{
		internal int forcexit;	// 0:無し、1:外部から強制、2:内部から強制
	}

	private SubSoundState lastSubState;


	void Awake()
	{
		if (Instance != null) {
			Object.Destroy(gameObject);
			return;
		}

		AudioSource[] sources = GetComponents<AudioSource>();
		bgm = new PlayAudioSource();
		bgmSub = new PlayAudioSource();
		bgm.source = new AudioSource[2] { sources[0], sources[1] };
		bgmSub.source = new AudioSource[1] { sources[2] };
		
		UpdateAppVolumeSetting();

		lastSubState = null;
		
		loadedClip = new AudioClip[2];
		loadedClipSub = new AudioClip[1];
		loadedClip[0] = null;
		loadedClip[1] = null;
		loadedClipSub[0] = null;
		loadState = LoadState.UNLOADED;
		
		loadIndex = -1;
		loadIndex_nextqueue = -1;
		
		Instance = this;
		
		DontDestroyOnLoad(gameObject);
		
		if (playAtStart)
			Load(0, false, true);
	}

	public void res_dispose()
	{
		loadState = LoadState.UNLOADED;
		bgm.clip = null;
		if (loadedClip != null) {
			for (int i = 0; i < loadedClip.Length; i++) {
				if (loadedClip[i] != null) {
					Resources.UnloadAsset(loadedClip[i]);
				}
				loadedClip[i] = null;
			}
		}
		res_sub_dispose();
	}
	
	public void res_sub_dispose()
	{
		bgmSub.clip = null;
		if (loadedClipSub != null) {
			for (int i = 0; i < loadedClipSub.Length; i++) {
				if (loadedClipSub[i] != null) {
					Resources.UnloadAsset(loadedClipSub[i]);
				}
				loadedClipSub[i] = null;
			}
		}
		if (lastSubState != null) {
			lastSubState.forcexit = 1;
			lastSubState = null;
		}
	}

	public void Release()
	{
		StopAllCoroutines();
		bgm.Stop();
		bgmSub.Stop();
		res_dispose();
		loadIndex = -1;
		loadIndex_nextqueue = -1;
	}

	public void UpdateAppVolumeSetting()
	{
		AppConfig cfg = App.appConfig;

		if (cfg == null) return;
		
		if (cfg.switchBGM == true) {
			bgm.volume = CalcConfigToVolume(cfg.volumeBGM);
			bgmSub.volume = CalcConfigToVolume(cfg.volumeBGM);
		} else {
			bgm.volume = 0.0f;
			bgmSub.volume = 0.0f;
		}
	}

	public void Load(int index, bool restart, bool loop)
	{
		if (index < 0) {
			Release();
			return;
		}
	
		if (loadIndex == index && loadState == LoadState.COMPLETE) {
			if (restart == false) {
				if (!bgm.isPlaying) Play();
			} else {
				Play();
			}
			return;
		}

		StopAllCoroutines();
		loadIndex = index;
		
		loadState = LoadState.UNLOADED;
		StartCoroutine(bgmload_coroutine(loop));
	}

	private IEnumerator bgmload_coroutine(bool loop)
	{
		// 切り替え前はフェードしていてほしいので切る。
		if (loadIndex >= 0 && bgm.isPlaying == true) {
			if (fadeTime > 0.0f) {
				float volume;
				float maxVolume = App.appConfig.volumeBGM;
				
				fadeProcTime = 0.0f;
				while (fadeProcTime < fadeTime) {
					yield return null;
					fadeProcTime += Time.deltaTime;
					volume = Mathf.Lerp(maxVolume, 0.0f, fadeProcTime / fadeTime);
					bgm.volume = CalcConfigToVolume(volume);
				}
			}
			bgm.Stop();
			yield return null;
		}
		
		bgm.clip = null;
		res_dispose();
		yield return null;

		for (int i = 0; i < loadedClip.Length; i++) {
			loadedClip[i] = null;
		}

		if (string.IsNullOrEmpty(bgmFileName[loadIndex].introFilename) == false) {
			loadedClip[0] = Resources.Load(bgmFileName[loadIndex].introFilename, typeof(AudioClip)) as AudioClip;
		}
		yield return null;
		
		if (string.IsNullOrEmpty(bgmFileName[loadIndex].loopFilename) == false) {
			loadedClip[1] = Resources.Load(bgmFileName[loadIndex].loopFilename, typeof(AudioClip)) as AudioClip;
		}
		bgm.clip = loadedClip;
		bgm.bgmSet = bgmFileName[loadIndex];
		yield return null;
		
		loadState = LoadState.COMPLETE;
		if (autoPlay) {
			if (loop == true) Play();
			else PlayOneshot();
		}
	}

	public void LoadQueue(int index)
	{
		loadIndex_nextqueue = index;
		StartCoroutine(bgm_stopcheck());
	}

	private IEnumerator bgm_stopcheck()
	{
		yield return new WaitForSeconds(1.0f);
		while (bgm != null && loadIndex_nextqueue >= 0) {
			if (bgm.isPlaying == false) {
				int index = loadIndex_nextqueue;
				loadIndex_nextqueue = -1;

				Load(index, false, true);
				yield break;
			}
			yield return new WaitForSeconds(1.0f);
		}
	}

	public void Play()
	{
		if (bgm.clip == null) {
			return;
		}
		bgm.loop = true;
		UpdateAppVolumeSetting();
		bgm.Play();
	}
	
	public void PlayOneshot()
	{
		if (bgm.clip == null) {
			return;
		}
		bgm.loop = false;
		UpdateAppVolumeSetting();
		bgm.Play();
	}

	public void Stop()
	{
		bgm.Stop();
		loadIndex_nextqueue = -1;
	}


	public void PlaySubSound(int playidx)
	{
		bgmSub.Stop();
		res_sub_dispose();

		if (lastSubState != null) {
			lastSubState.forcexit = 1;
			lastSubState = null;
		}
		lastSubState = new SubSoundState();
		lastSubState.forcexit = 0;

		StartCoroutine(play_subsound(playidx, lastSubState));
	}

	private IEnumerator play_subsound(int playidx, SubSoundState state)
	{
		loadedClipSub[0] = Resources.Load(bgmFileName[playidx].introFilename, typeof(AudioClip)) as AudioClip;

		bgmSub.clip = loadedClipSub;
		bgmSub.bgmSet = bgmFileName[playidx];

		bgmSub.loop = false;
		bgmSub.Play();

		if (loadIndex >= 0 && bgm.isPlaying == true &&
		    bgm.volume >= App.appConfig.volumeBGM && fadeTime > 0.0f) {
			float volume;
			float maxVolume = App.appConfig.volumeBGM;
			
			fadeProcTime = 0.0f;
			while (fadeProcTime < fadeTime) {
				yield return null;
				fadeProcTime += Time.deltaTime;
				volume = Mathf.Lerp(maxVolume, 0.0f, fadeProcTime / fadeTime);
				bgm.volume = CalcConfigToVolume(volume);
			}
		}
		bgm.volume = 0.0f;
		
		yield return null;

		while (bgmSub.isPlaying == true) {
			if (state.forcexit != 0) {
				yield break;
			}
			if (bgmFileName[playidx].endTime > 0.0f &&
			    bgmSub.PlayBackPosition >= bgmFileName[playidx].endTime - fadeTime) {
				break;
			}
			yield return null;
		}

		if (bgm.volume <= 0.0f && App.appConfig.switchBGM) {
			if (fadeTime > 0.0f) {
				float volume;
				float maxVolume = App.appConfig.volumeBGM;
				
				fadeProcTime = 0.0f;
				while (fadeProcTime < fadeTime) {
					yield return null;
					fadeProcTime += Time.deltaTime;
					volume = Mathf.Lerp(0.0f, maxVolume, fadeProcTime / fadeTime);
					bgm.volume = CalcConfigToVolume(volume);
				}
			}
			bgm.volume = CalcConfigToVolume(App.appConfig.volumeBGM);
		}
		
		if (bgmFileName[playidx].endTime > 0.0f) {
			bgmSub.Stop();
		}

		if (state.forcexit == 0) {
			res_sub_dispose();
		}else{
			state.forcexit = 2;
		}
	}


	public static SoundBGM GetObjectInScene()
	{
		GameObject find_gameobj = GameObject.FindGameObjectWithTag("soundbgm");
		if (find_gameobj == null) return null;

		return find_gameobj.GetComponent<SoundBGM>();
	}
	
	public static float CalcConfigToVolume(float cfgvol)
	{
		return cfgvol;
	}
}
