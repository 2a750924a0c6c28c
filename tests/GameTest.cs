using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's main menu for each test and records what it prints.</summary>
public abstract class GameTest : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		Console.SetOut(output);
		Program.Start();
		UnityEngine.Random.InitState(7);
	}

	public void Dispose() => Console.SetOut(console);

	/// <summary>What was printed since the last call.</summary>
	protected string Output()
	{
		string text = output.ToString();
		output.GetStringBuilder().Clear();
		return text;
	}

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Program.Command(command);
	}

	protected static GameObject Find(string name) => Engine.objects.First(g => g.name == name);

	protected static void SetAllHealth(float health)
	{
		foreach (HitTarget t in Engine.Active<HitTarget>())
			t.health = health;
		foreach (HullTarget t in Engine.Active<HullTarget>())
			t.health = health;
	}

	/// <summary>Runs frames until the condition holds, failing after the given game time.</summary>
	protected static void Until(Func<bool> condition, float seconds)
	{
		for (double end = Engine.time + seconds; !condition(); Engine.Frame())
			Assert.True(Engine.time < end, "timed out");
	}

	/// <summary>Loads the game scene from the menu and returns its ship.</summary>
	protected Ship StartGame(bool enemyShooting = false)
	{
		Run("press Start", "wait 0.1");
		if (!enemyShooting)
			Find("Enemy").GetComponent<Enemy>().StopShooting();
		Output();
		return Find("Ship").GetComponent<Ship>();
	}
}
