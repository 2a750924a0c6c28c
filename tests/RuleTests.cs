/*
 * Checks the rules behind the gameplay directly: target picking, damage ranges, repair cancelling,
 * one-time sound cues, shield chances and regeneration, laser paths and the enemy's firing rhythm.
 * Random rules are sampled many times and checked against ranges wide enough for chance to pass.
 * Private members are reached by reflection where a test needs to fire a shot itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the gameplay rests on.</summary>
public class RuleTests : GameTest
{
	[Fact]
	public void TargetsArePickedByHitChanceRangesElseALivingHullPoint()
	{
		Ship ship = StartGame();
		List<string> picks = Enumerable.Range(0, 2000).Select(i => ship.GetTarget().name).ToList();
		foreach (HitTarget system in Engine.Active<HitTarget>())
			Assert.InRange(picks.Count(p => p == system.name), 140, 260);
		Assert.InRange(picks.Count(p => p.StartsWith("Hull")), 880, 1120);

		Find("WarpDrive1").GetComponent<HitTarget>().health = 0;
		picks = Enumerable.Range(0, 2000).Select(i => ship.GetTarget().name).ToList();
		// A system at 0 health is never picked, and the other systems keep their share.
		Assert.DoesNotContain("WarpDrive1", picks);
		Assert.InRange(picks.Count(p => p == "WarpDrive2"), 140, 260);

		foreach (HitTarget system in Engine.Active<HitTarget>())
			system.health = 0;
		Find("Hull1").GetComponent<HullTarget>().health = 0;
		picks = Enumerable.Range(0, 300).Select(i => ship.GetTarget().name).ToList();
		// With every system dead, only the living hull points are picked.
		Assert.Equal(new[] { "Hull2", "Hull3", "Hull4" }, picks.Distinct().OrderBy(p => p));

		foreach (HullTarget hull in Engine.Active<HullTarget>())
			hull.health = 0;
		// With nothing left alive, no target is returned.
		Assert.Null(ship.GetTarget());
	}

	[Fact]
	public void HitsCostSystems15To30AndBreakHullPointsEvenWhenBroken()
	{
		StartGame();
		HitTarget core = Find("PowerCore").GetComponent<HitTarget>();
		core.Hit();
		// A hit costs a system between 15 and 30 health, starting from 100.
		Assert.InRange(core.health, 70, 85);
		HullTarget hull = Find("Hull3").GetComponent<HullTarget>();
		for (int i = 0; i < 2; i++)
		{
			Quaternion before = hull.transform.rotation;
			Output();
			hull.Hit();
			// A hull point drops to 0 on each hit, even when already broken, and turns to a new
			// random angle each time.
			Assert.Equal(0, hull.health);
			Assert.StartsWith("Breach", hull.GetComponent<SpriteRenderer>().sprite.name);
			Assert.NotEqual(before, hull.transform.rotation);
			Assert.Contains("sound HullHit", Output());
		}
		// Three explosions, one from the core hit and two from the hull hits.
		Assert.Equal(3, Engine.objects.Count(g => g.name == "Explosion(Clone)"));
	}

	[Fact]
	public void AHitStopsARepair()
	{
		StartGame();
		HitTarget core = Find("PowerCore").GetComponent<HitTarget>();
		HullTarget hull = Find("Hull3").GetComponent<HullTarget>();
		core.Hit();
		hull.Hit();
		core.StartRepair();
		hull.StartRepair();
		Run("wait 0.5");
		// The hull repairs from 0 to 10 in half a second.
		Assert.Equal(10, hull.health, 1);
		core.Hit();
		hull.Hit();
		float damaged = core.health;
		Run("wait 1");
		// A hit cancels the repair: the core goes back to decaying at 1 per second, and the hull
		// stays at 0.
		Assert.Equal(damaged - 1, core.health, 2);
		Assert.Equal(0, hull.health);
	}

	[Fact]
	public void SystemCuesFireOncePerCrossing()
	{
		StartGame();
		HitTarget drive = Find("WarpDrive2").GetComponent<HitTarget>();
		drive.Hit();
		drive.Hit();
		// Health set to 30.5 decays below 30 within 2 seconds, which crosses into the critical
		// state once.
		drive.health = 30.5f;
		Run("wait 2");
		drive.StartRepair();
		Run("wait 4");
		drive.Hit();
		Run("wait 0.1");
		// The cue name is the last word of each log line that names the warp engine.
		string[] cues = Output().Split('\n').Where(l => l.Contains("WarpEngine")).Select(l => l.Split(' ').Last().Trim()).ToArray();
		Assert.Equal(new[] { "WarpEngineDamaged", "WarpEngineCritical", "WarpEngineRepaired", "WarpEngineDamaged" }, cues);
	}

	[Fact]
	public void LowHealthPlaysOncePerFallBelow30Percent()
	{
		StartGame();
		Run("wait 1");
		List<HitTarget> systems = Engine.Active<HitTarget>();
		List<HullTarget> hull = Engine.Active<HullTarget>();
		foreach (HullTarget h in hull)
			h.health = 0;
		// Every hull point and all but one system are zeroed, which drops total health below 30
		// percent.
		foreach (HitTarget s in systems.Skip(1))
			s.health = 0;
		Run("wait 3");
		foreach (HitTarget s in systems)
			s.health = 100;
		Run("wait 1");
		foreach (HitTarget s in systems)
			s.health = 0;
		// The second fall below 30 percent, after the recovery to 100, must play the cue a second
		// time.
		systems[0].health = 1;
		Run("wait 2");
		Assert.Equal(2, Output().Split("sound LowHealth").Length - 1);
	}

	[Fact]
	public void ShieldsAbsorbByLevelAndRegenerateByGeneratorHealth()
	{
		Ship ship = StartGame();
		foreach (float chance in new[] { 0.9f, 0.6f, 0.3f, 0f })
		{
			// Absorb chance falls with each lost layer, from 0.9 to 0.6, 0.3 and 0. It is
			// estimated over 4000 tries and compared to one decimal place.
			Assert.Equal(chance, Enumerable.Range(0, 4000).Count(i => ship.ShieldsAbsorbed()) / 4000f, 1);
			ship.ShieldHit();
		}
		HitTarget generator = Find("ShieldGenerator").GetComponent<HitTarget>();
		generator.health = 0;
		Run("wait 60");
		Assert.False(Find("Shield3").activeSelf);
		// Health is held at 50 in every frame against decay. Shield3 must be off at frame 1494 and
		// back on by frame 1506, about 25 seconds.
		for (int i = 0; i < 60 * 25 + 6; i++, Engine.Frame())
		{
			generator.health = 50;
			Assert.False(i == 60 * 25 - 6 && Find("Shield3").activeSelf);
		}
		Assert.True(Find("Shield3").activeSelf);
	}

	[Fact]
	public void LasersHitOnlyTheirTargetAndVanishAtTheBorder()
	{
		StartGame();
		Enemy enemy = Find("Enemy").GetComponent<Enemy>();
		// FireLaser is private, so it is called by reflection with a target of the test's choice.
		MethodInfo fire = typeof(Enemy).GetMethod("FireLaser", BindingFlags.Instance | BindingFlags.NonPublic);
		fire.Invoke(enemy, new object[] { false, Find("Hull3") });
		// EngineGlow is not a hit target, so this laser must pass over everything and leave at the
		// border.
		fire.Invoke(enemy, new object[] { false, Find("EngineGlow") });
		Laser stray = Engine.Active<Laser>().Single(l => l.targetName == "EngineGlow");
		Run("wait 0.65");
		Assert.Equal(0, Find("Hull3").GetComponent<HullTarget>().health);
		Assert.Equal(100, Find("PowerCore").GetComponent<HitTarget>().health);
		Assert.Equal(100, Find("WarpDrive1").GetComponent<HitTarget>().health);
		// After 0.65 seconds the stray laser is past x 9, and 0.05 seconds later it has been
		// removed.
		Assert.True(stray.transform.position.x > 9);
		Run("wait 0.05");
		Assert.Empty(Engine.Active<Laser>());
	}

	[Fact]
	public void TheEnemyFiresEvery2To5Seconds()
	{
		StartGame(enemyShooting: true);
		List<double> shots = new List<double>();
		HashSet<Laser> seen = new HashSet<Laser>();
		for (int i = 0; i < 60 * 60; i++, Engine.Frame())
			shots.AddRange(Engine.Active<Laser>().Where(seen.Add).Select(l => Engine.time));
		double[] gaps = shots.Zip(shots.Skip(1), (a, b) => b - a).ToArray();
		Assert.True(gaps.Length >= 10);
		// Every gap between shots stays within 2 to 5 seconds, with a little slack for frame
		// timing.
		Assert.All(gaps, g => Assert.InRange(g, 1.8, 5.02));
		Assert.InRange(gaps.Average(), 2.8, 4.2);
	}
}
