/*
 * Checks the music and sound-effect players through their AudioSources, naming the clips that are
 * playing. The music tests cover cross-fades, intro-to-loop hand-off, queued tracks, ducking by
 * sub sounds and the config switches. The other tests cover voice groups for effects, single
 * persistent players across a scene load, and loaders that release only the objects they loaded
 * themselves. Source index 1 of the music player is the one whose volume and play time the tests
 * follow.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	private static SoundBGM Bgm { get { return SoundBGM.GetObjectInScene(); } }

	private static string[] Playing(Component owner)
	{
		return owner.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();
	}

	[Fact]
	public void MusicFadesOutThenPlaysTheIntroAndTheLoopAfterIt()
	{
		LaunchToTitle();
		// The title plays start_loop alone.
		Assert.Equal(new[] { "start_loop" }, Playing(Bgm));

		// Loading GAME01 fades the current track: the volume is between the ends at 0.25 s. Then
		// game01_intro plays, and two seconds later game01_loop.
		Bgm.Load(BGMIndex.GAME01, false, true);
		host.Wait(0.25f);
		var volume = Bgm.GetComponents<AudioSource>()[1].volume;
		Assert.InRange(volume, 0.01f, 0.99f);
		host.Wait(0.5f);
		Assert.Equal(new[] { "game01_intro" }, Playing(Bgm));
		host.Wait(2f);
		Assert.Equal(new[] { "game01_loop" }, Playing(Bgm));

		var loop = Bgm.GetComponents<AudioSource>()[1];
		var time = loop.time;
		// Loading the playing track again with a second argument of false keeps its position. With
		// true it starts over from the intro.
		Bgm.Load(BGMIndex.GAME01, false, true);
		Assert.Equal(time, loop.time);
		Bgm.Load(BGMIndex.GAME01, true, true);
		Assert.Equal(new[] { "game01_intro" }, Playing(Bgm));
	}

	[Fact]
	public void QueuedMusicStartsWhenTheCurrentStopsAndSubSoundsDuckTheMusic()
	{
		LaunchToTitle();
		// A queued track waits while the current one plays and starts only after Stop.
		Bgm.LoadQueue(BGMIndex.GAME01);
		host.Wait(1.5f);
		Assert.Equal(new[] { "start_loop" }, Playing(Bgm));
		Bgm.Stop();
		Bgm.LoadQueue(BGMIndex.GAME01);
		host.Wait(1.5f);
		Assert.Contains("game01_intro", Playing(Bgm));

		host.Wait(2.5f);
		// A sub sound drops source 1 to silence while it plays, and the volume returns to 1 once
		// it ends.
		Bgm.PlaySubSound(BGMIndex.START);
		host.Wait(0.7f);
		Assert.Contains("start_intro", Playing(Bgm));
		Assert.Equal(0f, Bgm.GetComponents<AudioSource>()[1].volume);
		host.Wait(2f);
		Assert.Equal(1f, Bgm.GetComponents<AudioSource>()[1].volume);

		// With the music switch off, all sources go silent, and a sub sound does not bring source
		// 1 back.
		App.appConfig.switchBGM = false;
		Bgm.UpdateAppVolumeSetting();
		Assert.All(Bgm.GetComponents<AudioSource>(), s => Assert.Equal(0f, s.volume));
		Bgm.PlaySubSound(BGMIndex.START);
		host.Wait(2.7f);
		Assert.Equal(0f, Bgm.GetComponents<AudioSource>()[1].volume);
		App.appConfig.switchBGM = true;
		App.appConfig.volumeBGM = 0.5f;
		Bgm.UpdateAppVolumeSetting();
		Assert.All(Bgm.GetComponents<AudioSource>(), s => Assert.Equal(0.5f, s.volume));
		// A track queued just before Stop starts and finishes loading.
		Bgm.LoadQueue(BGMIndex.START);
		Bgm.Stop();
		host.Wait(1.5f);
		Assert.Equal(LoadState.COMPLETE, Bgm.loadState);

		// Release stops all sources and marks the player UNLOADED.
		Bgm.Release();
		Assert.Empty(Playing(Bgm));
		Assert.Equal(LoadState.UNLOADED, Bgm.loadState);
	}

	[Fact]
	public void SoundEffectsCycleTheirVoiceGroupsAndFollowTheConfig()
	{
		StartGame();
		var se = Control.seGame;
		Assert.Equal(7, se.GetComponents<AudioSource>().Length);
		// Three swipes in one voice group leave only the second and third playing, so the first
		// voice is taken over by the third.
		se.Play(GameSE.SWIPE_1);
		se.Play(GameSE.SWIPE_1 + 1);
		se.Play(GameSE.SWIPE_1 + 2);
		Assert.Equal(new[] { "game_swipe2", "game_swipe3" }, Playing(se).OrderBy(n => n));

		var menu = SoundSE.GetMenuSEObjectInScene();
		// NONE plays nothing, while index 0 of the menu set plays menu_touch.
		menu.Play(MenuSE.NONE);
		Assert.Empty(Playing(menu));
		menu.Play(0, false);
		Assert.Equal(new[] { "menu_touch" }, Playing(menu));

		App.appConfig.switchSE = false;
		se.UpdateAppVolumeSetting();
		Assert.All(se.GetComponents<AudioSource>(), s => Assert.Equal(0f, s.volume));

		// A new clip dictionary takes effect after a frame. A dictionary without voice groups
		// still plays its clip.
		var swap = new SoundClipDictionary { soundClips = new[] { AudioClip.Create("beep", 1f) }, voiceGroup = new[] { 0 }, voiceSources = new[] { 1 } };
		se.UpdateSoundClipDictionary(swap);
		host.Wait(0.05f);
		se.Play(0, false);
		Assert.Equal(new[] { "beep" }, Playing(se));

		se.UpdateSoundClipDictionary(new SoundClipDictionary { soundClips = new[] { AudioClip.Create("boop", 1f) } });
		host.Wait(0.05f);
		se.Play(0, false);
		Assert.Equal(new[] { "boop" }, Playing(se));
	}

	[Fact]
	public void APersistentSoundSetIsKeptOnceAcrossScenes()
	{
		LaunchToTitle();
		var menu = SoundSE.GetMenuSEObjectInScene();
		// A persistent copy with the menu player's name is destroyed once the next scene loads,
		// and the original stays in place. A copy made in the new scene is removed within a frame
		// as well.
		var copy = new GameObject("SoundSE_Menu");
		copy.SetActive(false);
		copy.AddComponent<SoundSE>().persistent = true;
		copy.SetActive(true);
		var bgm = SoundBGM.Instance;
		var copyBgm = new GameObject("SoundBGM");
		copyBgm.AddComponent<SoundBGM>();
		Application.LoadLevel("Game");
		host.Wait(0.5f);

		Assert.True(copy == null);
		Assert.Same(menu, SoundSE.GetMenuSEObjectInScene());
		var again = new GameObject("SoundSE_Menu");
		again.SetActive(false);
		again.AddComponent<SoundSE>().persistent = true;
		again.SetActive(true);
		host.Wait(0.1f);
		Assert.True(again == null);
		// The extra SoundBGM is destroyed, and SoundBGM.Instance stays on the first one.
		Assert.True(copyBgm == null);
		Assert.False(bgm == null);
		Assert.Same(bgm, SoundBGM.Instance);
	}

	[Fact]
	public void LoadersSortWhatTheyFindAndReleaseOnlyWhatTheyLoaded()
	{
		LaunchToTitle();
		var walk = new SsAnimation { name = "walk" };
		walk.PartList = new[] { new SsPartRes { Name = "root" } };
		// User keys on part root: the lookup for "hit" must find the HIT key at frame 12 and not
		// the step key.
		walk.PartList[0].UserKeys.Add(new SsUserDataKeyFrame { Time = 12, Value = new SsKeyValue { String = "HIT" } });
		walk.PartList[0].UserKeys.Add(new SsUserDataKeyFrame { Time = 20, Value = new SsKeyValue { String = "step" } });
		var texture = new Texture2D(4, 4) { name = "sheet" };
		var material = new Material { name = "mat" };
		Resources.Register("ssa/unit/walk", walk);
		Resources.Register("ssa/unit/sheet", texture);
		Resources.Register("ssa/unit/mat", material);

		var ssa = new SSAResource();
		// A path with no assets gives ERROR. The registered folder loads, and its animation can be
		// found by name or by index 0.
		Assert.Equal(LoadState.ERROR, ssa.Load("none", "ssa/none"));
		Assert.Equal(LoadState.COMPLETE, ssa.Load("unit", "ssa/unit"));
		Assert.Same(walk, ssa.GetAnimation("walk"));
		Assert.Same(walk, ssa.GetAnimation(0));
		Assert.Null(ssa.GetAnimation(1));
		Assert.Equal(new[] { 12f }, SSAEtcetera.GetSsaTargetFrame(walk, "root", "hit"));
		Assert.Null(SSAEtcetera.GetSsaTargetFrame(walk, "arm", "hit"));
		// Release destroys the texture and material it loaded but keeps the animation object.
		ssa.Release();
		Assert.True(texture == null);
		Assert.True(material == null);
		Assert.False(walk == null);

		var given = new Texture2D(1, 1);
		// Objects handed over with SetExplicitObjects are not destroyed by Release.
		ssa.SetExplicitObjects("given", new Object[] { given, walk });
		ssa.Release();
		Assert.False(given == null);

		ssa.lineFieldZoffset = new float[] { 0.9995f };
		// Successive calls step through the offsets: 0 first, then 0.001.
		Assert.Equal(0f, ssa.GetNextFieldZoffset(0));
		Assert.Equal(0.001f, ssa.GetNextFieldZoffset(0), 4);

		var sound = new SoundResource();
		Assert.Equal(LoadState.COMPLETE, sound.Load("se", "sound/se"));
		Assert.Equal(2, sound.GetSoundIndex("game_slash"));
		Assert.Equal(-1, sound.GetSoundIndex("nothing"));
		var dic = new SoundClipDictionary();
		// Handing over a dictionary with a clip makes that dictionary the Clip, and the clip "one"
		// becomes index 0.
		sound.SetExplicitObjects("dic", new Object[] { dic, AudioClip.Create("one", 1f) });
		Assert.Same(dic, sound.Clip);
		Assert.Equal(0, sound.GetSoundIndex("one"));
	}
}
