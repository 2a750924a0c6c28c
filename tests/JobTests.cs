using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One test a job, driven through the example's scenes as a player would.</summary>
public class JobTests : GameTest
{
	[Fact]
	public void StartLoadsTheGameSceneWithADroidAtEachSpawner()
	{
		Run("wait 0.1");
		SoundManager menuSounds = SoundManager.instance;
		Run("press Start", "wait 0.5");
		string output = Output();
		Assert.Contains("sound Click", output);
		Assert.Contains("scene 1 loaded", output);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.Same(menuSounds, All<SoundManager>().Single());
		Assert.Equal(2, Engine.objects.Count(g => g.name == "SoundManager"));
		Vector3[] droids = All<T90>().Select(t => t.transform.position).ToArray();
		Vector3[] spawners = All<Spawner>().Select(s => s.transform.position).ToArray();
		Assert.Equal(spawners.Length, droids.Length);
		Assert.All(spawners, s => Assert.Contains(droids, d => d.x == s.x && d.y == s.y));
	}
}
