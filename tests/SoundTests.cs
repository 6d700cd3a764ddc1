/*
 * Checks GM.SM through the AudioSource components on it: one-shot effects by clip or library name,
 * a looped effect kept under an id until stopped, a main and an alt music track crossfaded both
 * ways, a timed fade-out, and volumes committed to PlayerPrefs. Track needs exactly one playing
 * source with the clip name, so a duplicate or missing track fails.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests
{
	public SoundTests() { World.Fresh(); }

	static AudioSource[] Playing() { return GM.SM.GetComponents<AudioSource>().Where(s => s.isPlaying).ToArray(); }
	static AudioSource Track(string clip) { return Playing().Single(s => s.clip.name == clip); }

	[Fact]
	public void EffectsPlayByClipAndByLibraryNameAndLoopsPlayUntilStopped()
	{
		GM.SM.PlayEffectOnce(new AudioClip { name = "Cake_Eat" });
		Assert.Contains(Playing(), s => s.clip.name == "Cake_Eat");
		GM.SM.PlayEffectOnce("UI_Click");
		Assert.Contains(Playing(), s => s.clip.name == "UI_Click");
		GM.SM.PlayEffectOnce((AudioClip)null);

		GM.SM.PlayEffectLoop(new AudioClip { name = "Dirt_Loop" }, 3);
		Engine.Run(2f);
		// After two seconds the one-shots have ended, so the loop is the only source playing.
		AudioSource loop = Assert.Single(Playing());
		Assert.Equal("Dirt_Loop", loop.clip.name);
		GM.SM.StopEffectLoop(3);
		Assert.Empty(Playing());
	}

	[Fact]
	public void MusicStartsCrossfadesToTheAltTrackAndBackAndFadesOut()
	{
		GM.SM.PlayMusicLoop(Resources.Load<AudioClip>("Music/Gameplay_Nogport_01"), 0.5f, 1f);
		GM.SM.PlayMusicLoopAlt(Resources.Load<AudioClip>("Music/Gameplay_Nogport_01_Dark"), true);
		Engine.Run(1f);
		Assert.Equal(1f, Track("Gameplay_Nogport_01").volume, 3);
		Assert.Equal(0f, Track("Gameplay_Nogport_01_Dark").volume, 3);

		GM.SM.CrossfadeMusic(1f, 1f);
		Engine.Run(1.2f);
		Assert.Equal(0f, Track("Gameplay_Nogport_01").volume, 3);
		Assert.Equal(1f, Track("Gameplay_Nogport_01_Dark").volume, 3);
		GM.SM.CrossfadeMusic(2f, 1f);
		Engine.Run(2.2f);
		Assert.Equal(1f, Track("Gameplay_Nogport_01").volume, 3);

		GM.SM.FadeOut(1f);
		Engine.Run(0.5f);
		// Halfway through the one-second fade the volume must be neither full nor silent.
		Assert.InRange(Track("Gameplay_Nogport_01").volume, 0.2f, 0.8f);
		Engine.Run(1f);
		Assert.Empty(Playing());
	}

	[Fact]
	public void CommittedVolumesAreSavedAndApplied()
	{
		GM.SM.PlayMusicLoop(new AudioClip { name = "Song" }, 0f, 1f);
		Sound_Manager.MusicVolume = 0f;
		Sound_Manager.EffectVolume = 0f;
		GM.SM.CommitVolumes();
		Assert.Equal(0f, Track("Song").volume);
		GM.SM.PlayEffectOnce("UI_Click");
		Assert.Equal(0f, Track("UI_Click").volume);

		PlayerPrefs.Reload();
		Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume", 1f));
		Assert.Equal(0f, PlayerPrefs.GetFloat("EffectVolume", 1f));
		// The volumes are static, so they are put back to 1 for later tests.
		Sound_Manager.MusicVolume = Sound_Manager.EffectVolume = 1f;
	}
}
