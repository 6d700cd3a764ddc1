using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests
{
	public SoundTests() { World.Fresh(); }

	static AudioSource[] Playing() { return GM.SM.GetComponents<AudioSource>().Where(s => s.isPlaying).ToArray(); }

	[Fact]
	public void EffectsPlayByClipAndByLibraryNameAndLoopsPlayUntilStopped()
	{
		GM.SM.PlayEffectOnce(new AudioClip { name = "Cake_Eat" });
		Assert.Contains(Playing(), s => s.clip.name == "Cake_Eat");
		GM.SM.PlayEffectOnce("UI_Click");
		Assert.Contains(Playing(), s => s.clip.name == "UI_Click");

		GM.SM.PlayEffectLoop(new AudioClip { name = "Dirt_Loop" }, 3);
		Engine.Run(2f);
		AudioSource loop = Assert.Single(Playing());
		Assert.Equal("Dirt_Loop", loop.clip.name);
		Assert.True(loop.loop);
		GM.SM.StopEffectLoop(3);
		Assert.Empty(Playing());
	}
}
