/*
 * Plays the example game end to end through the shared GameTest helpers. Run feeds player commands
 * such as press, click and wait, Output returns the logged lines, and Until keeps advancing the
 * game until its condition holds. Each test begins in the menu or calls StartGame, acts on the
 * scene, and then checks sounds, sprites, health and scene state. The Output calls whose result is
 * thrown away clear earlier lines, so that the next check sees only new log text.
 */
using System;
using System.Linq;
using Tiled2Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Each part of the game, driven through the example's scenes as a player would.</summary>
public class GameplayTests : GameTest
{
	[Fact]
	public void StartLoadsTheGameSceneWithADroidAtEachSpawner()
	{
		Run("wait 0.1");
		SoundManager menuSounds = SoundManager.instance;
		// The menu's SoundManager is taken before the scene loads, so the test can show that this
		// same instance still plays in the game scene.
		Run("press Start", "wait 0.5");
		string output = Output();
		Assert.Contains("sound Click", output);
		Assert.Contains("scene 1 loaded", output);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.Same(menuSounds, Engine.Active<SoundManager>().Single());
		// The game scene's own SoundManager object still exists, but only the menu's instance is
		// active.
		Assert.Equal(2, Engine.objects.Count(g => g.name == "SoundManager"));
		Vector3[] droids = Engine.Active<T90>().Select(t => t.transform.position).ToArray();
		Vector3[] spawners = Engine.Active<Spawner>().Select(s => s.transform.position).ToArray();
		Assert.Equal(spawners.Length, droids.Length);
		// Droids are matched to spawners on x and y only, so any z offset is ignored.
		Assert.All(spawners, s => Assert.Contains(droids, d => d.x == s.x && d.y == s.y));
	}

	[Fact]
	public void CreditsShowAndHideWithTheClickSound()
	{
		Transform menu = Find("Menu").transform;
		Run("press Credits");
		Assert.False(menu.Find("MainMenu").gameObject.activeSelf);
		Assert.True(menu.Find("Credits").gameObject.activeSelf);
		Run("press Back");
		Assert.True(menu.Find("MainMenu").gameObject.activeSelf);
		Assert.False(menu.Find("Credits").gameObject.activeSelf);
		// Splitting on the cue and subtracting one counts how often it appears, so each press must
		// play the click exactly once.
		Assert.Equal(2, Output().Split("sound Click").Length - 1);
	}

	[Fact]
	public void ExitPlaysTheClickAndEndsTheRun()
	{
		// Main reads commands from standard input. No button text may appear, so the show command
		// must not be acted on once Exit has quit.
		Console.SetIn(new System.IO.StringReader("press Exit\nshow\n"));
		Program.Main();
		string output = Output();
		Assert.True(output.IndexOf("sound Click") < output.IndexOf("quit"));
		Assert.DoesNotContain("button", output);
	}

	[Fact]
	public void DroidsAreSelectedByLeftClickAndSentWhereClicked()
	{
		StartGame();
		Run("click left 2.5 0.5");
		// A click with no droid selected moves nothing, and every droid stays at x 6.
		Assert.All(Engine.Active<T90>(), t => Assert.Equal(6, t.transform.position.x));
		// The two droids are told apart by their spawn heights, 1.5 and -1.5.
		T90 upper = Droid(1.5f), lower = Droid(-1.5f);
		Run("click left 6 1.5", "click left 6 -1.5");
		Assert.Equal(2, Output().Split("sound DroidSwitched").Length - 1);
		Assert.Equal(Color.white, upper.GetComponent<SpriteRenderer>().color);
		// Selecting the lower droid deselects the upper one, which turns white again, while the
		// lower one is tinted red.
		Assert.Equal(new Color(1, 0, 0), lower.GetComponent<SpriteRenderer>().color);

		Run("click left 2.5 0.5");
		Assert.Equal(3f, lower.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
		// The lower droid at (6, -1.5) heads for (2.5, 0.5), a direction of (-3.5, 2). Its angle
		// plus 90 degrees is the expected facing, and only the z of the rotation is compared.
		float facing = Mathf.Atan2(2f, -3.5f) * 180 / Mathf.PI + 90;
		Assert.Equal(Quaternion.AngleAxis(facing, Vector3.forward).z, lower.transform.rotation.z, 3);
		Find("GravityGenerator").GetComponent<HitTarget>().health = 40;
		Run("wait 0.02");
		// With the gravity generator at 40 health, the droid's speed of 3 halves to 1.5.
		Assert.Equal(1.5f, lower.GetComponent<Rigidbody2D>().velocity.magnitude, 2);
		Until(() => lower.transform.position.x == 2.5f && lower.transform.position.y == 0.5f, 5);
	}

	[Fact]
	public void SelectedDroidsRepairDamagedSystemsAndHullPoints()
	{
		StartGame();
		HitTarget core = Find("PowerCore").GetComponent<HitTarget>();
		HullTarget hull = Find("Hull1").GetComponent<HullTarget>();
		T90 upper = Droid(1.5f), lower = Droid(-1.5f);
		// A right click on a spot that needs no repair deselects the droid and does not move it.
		Run("click left 6 1.5", "click right 3 2", "wait 0.5");
		Assert.Equal(Color.white, upper.GetComponent<SpriteRenderer>().color);
		Assert.Equal(6, upper.transform.position.x);

		core.Hit();
		hull.Hit();
		Output();
		// Each droid is selected and then sent to a damaged spot; the hull breach plays the hole
		// sound.
		Run("click left 6 1.5", "click right -2 0", "click left 6 -1.5", "click right -2 2.5");
		Assert.Contains("sound HoleClickedSound", Output());
		// A destroyed Unity object compares as false, so this waits until both droids are used up
		// by their repairs.
		Until(() => !upper && !lower, 6);
		// The field of the destroyed droid can still be read, which is how its spawner is found.
		Spawner spawner = upper.mySpawner.GetComponent<Spawner>();
		Until(() => spawner.GetComponent<SpriteRenderer>().sprite.name == "SpawnerBusy", 1);
		Until(() => core.health == 100 && hull.health == 100, 6);
		Assert.Contains("sound PowerCoreRepaired", Output());
		Assert.Equal("Patch", core.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("Repair5", hull.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Empty(Engine.Active<T90>());
		// Both droids return after 5.5 seconds, and the spawner shows its idle sprite again.
		Run("wait 5.5");
		Assert.Equal(2, Engine.Active<T90>().Count);
		Assert.Equal("Spawner", spawner.GetComponent<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void EnemyLasersFlyAtTheirTargetsHeightAndDamageIt()
	{
		Ship ship = StartGame(enemyShooting: true);
		// Three shield hits take down every shield layer, so the next shot reaches its target.
		for (int i = 0; i < 3; i++)
			ship.ShieldHit();
		Laser laser = null;
		// The lambda stores the first laser it finds, so the test can follow it after the wait.
		Until(() => (laser = Engine.Active<Laser>().FirstOrDefault()) != null, 5);
		GameObject target = Find(laser.targetName);
		// A laser flies at the same height as the target it was fired at.
		Assert.Equal(target.transform.position.y, laser.transform.position.y);
		Output();
		Until(() => !laser, 1);
		Assert.Contains("sound HullHit", Output());
		Assert.True(target.GetComponent<ITarget>().Damaged());
		Assert.Equal(target.transform.position, Find("Explosion(Clone)").transform.position);
	}

	[Fact]
	public void ShieldsAbsorbAShotDropALayerAndComeBack()
	{
		Ship ship = StartGame(enemyShooting: true);
		Until(() => Output().Contains("sound ShieldsHit"), 10);
		// Stopping the enemy keeps further shots from changing the shield state under test.
		Find("Enemy").GetComponent<Enemy>().StopShooting();
		// The first absorbed shot removes Shield1, the outer layer, and leaves the others.
		Assert.False(Find("Shield1").activeSelf);
		Assert.True(Find("Shield2").activeSelf && Find("Shield3").activeSelf);
		// An absorbed shot does no damage to any system.
		Assert.All(Engine.Active<HitTarget>(), t => Assert.Equal(100, t.health));
		Until(() => Find("Shield1").activeSelf, 10.1f);
		Output();
		for (int i = 0; i < 3; i++)
			ship.ShieldHit();
		Assert.Contains("sound ShieldsDown", Output());
		// After three more hits no sprite named Shield is left active.
		Assert.DoesNotContain(Engine.Active<SpriteRenderer>(), s => s.sprite.name == "Shield");
	}

	[Fact]
	public void DamagedSystemsDecayAndShowTheirState()
	{
		StartGame();
		HitTarget core = Find("PowerCore").GetComponent<HitTarget>();
		core.Hit();
		Run("wait 0.5");
		Assert.Contains("sound PowerCoreDamaged", Output());
		Assert.StartsWith("Idle", Sprite(core));
		float before = core.health;
		// A damaged system loses 1 health per second, so two seconds cost 2.
		Run("wait 2");
		Assert.Equal(before - 2, core.health, 2);
		// The sprite follows the health: 60 shows Damaged and 30 shows Critical.
		core.health = 60;
		Run("wait 0.1");
		Assert.StartsWith("Damaged", Sprite(core));
		core.health = 30;
		Run("wait 0.1");
		Assert.Equal("Critical", Sprite(core));
		// At 0.5 health, one second of decay stops at 0 rather than going below, and the system
		// shows a hole.
		core.health = 0.5f;
		Run("wait 1");
		Assert.Equal(0, core.health);
		Assert.Equal("Hole1", Sprite(core));
		string output = Output();
		Assert.True(output.IndexOf("PowerCoreCritical") < output.IndexOf("PowerCoreDestroyed"));
	}

	[Fact]
	public void CountdownEndsInSuccessWithTribblers()
	{
		Ship ship = StartGame(enemyShooting: true);
		Assert.Equal("T-90", ship.mDistanceText.text);
		string output = "";
		for (int i = 0; i < 29; i++)
		{
			// Health is reset to 100 before every 10-second wait, so the ship survives to the end
			// of the countdown.
			SetAllHealth(100);
			Run("wait 10");
			output += Output();
		}
		Assert.Equal("T-3", ship.mDistanceText.text);
		Assert.True(output.IndexOf("S20ParsecsLeft") < output.IndexOf("S10ParsecsLeft"));
		Run("wait 15.1");
		Assert.Equal("T-0", ship.mDistanceText.text);
		Assert.Equal("SUCCESS", Find("SummaryText").GetComponent<Text>().text);
		Assert.True(Find("Tribbler").activeInHierarchy && Find("Tribbler2").activeInHierarchy);
		Find("PowerCore").GetComponent<HitTarget>().health = 50;
		Output();
		// After success, clicks no longer select droids, shots and decay stop, and the tribblers
		// still make sound.
		Run("click left 6 1.5", "wait 15");
		output = Output();
		Assert.DoesNotContain("DroidSwitched", output);
		Assert.DoesNotContain("HullHit", output);
		Assert.DoesNotContain("ShieldsHit", output);
		Assert.Contains("sound Tribbler", output);
		Assert.Equal(50, Find("PowerCore").GetComponent<HitTarget>().health);
		Run("press Tribbler");
		Assert.Contains("sound Tribbler", Output());
	}

	[Fact]
	public void ShipDestroyedEndsInGameOver()
	{
		StartGame(enemyShooting: true);
		Run("wait 1.5");
		SetAllHealth(0);
		// Over 360 frames after total destruction, no laser may exist in any frame.
		for (int i = 0; i < 60 * 6; i++, Engine.Frame())
			Assert.Empty(Engine.Active<Laser>());
		string output = Output();
		Assert.True(output.IndexOf("sound LowHealth") < output.IndexOf("sound ShipDestroyed"));
		Assert.Equal("GAME OVER", Find("SummaryText").GetComponent<Text>().text);
		Assert.False(Find("Tribbler").activeInHierarchy || Find("Tribbler2").activeInHierarchy);
		// The game-over summary stays in place through a long wait.
		Run("wait 300");
		Assert.Equal("GAME OVER", Find("SummaryText").GetComponent<Text>().text);
	}

	[Fact]
	public void SummaryButtonsRestartOrReturnToTheMenu()
	{
		Ship ship = StartGame();
		// The summary panel is turned on directly, so its buttons can be pressed without playing
		// to an ending.
		Find("Summary").SetActive(true);
		Run("press Restart", "wait 0.1");
		// Restart reloads scene 1, which destroys the old ship and restores a fresh countdown.
		Assert.False(ship);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal("T-90", Find("DistanceText").GetComponent<Text>().text);
		Assert.False(Find("Summary").activeSelf);
		Find("Summary").SetActive(true);
		Run("press Return", "wait 0.1");
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		Assert.True(Find("Start").activeInHierarchy);
	}

	[Fact]
	public void EngineGlowPulsesAndExplosionsFlashAndVanish()
	{
		Ship ship = StartGame();
		SpriteRenderer glow = Find("EngineGlow").GetComponent<SpriteRenderer>();
		// Alpha is sampled over 60 frames. The pulse has to reach both ends of its range, 0.5 and
		// 1.
		float[] alphas = Enumerable.Range(0, 60).Select(i => { Engine.Frame(); return glow.color.a; }).ToArray();
		Assert.Equal(0.5f, alphas.Min(), 2);
		Assert.Equal(1f, alphas.Max(), 2);

		ship.TargetHit(Find("WarpDrive1"));
		GameObject explosion = Find("Explosion(Clone)");
		Assert.Equal(50, explosion.transform.Find("Particles").GetComponent<ParticleSystem>().emitted);
		// A w below 1 shows that each explosion is given a random rotation.
		Assert.NotEqual(1, explosion.transform.rotation.w);
		Light light = explosion.transform.Find("Light").GetComponent<Light>();
		Assert.Equal(0.5f, light.intensity, 2);
		Run("wait 0.5");
		// The light fades from 0.5, reaching about half that after 0.5 seconds and 0 by 1.05
		// seconds, when the explosion is gone.
		Assert.InRange(light.intensity, 0.2f, 0.3f);
		Run("wait 0.55");
		Assert.Equal(0, light.intensity);
		Assert.False(explosion);
	}

	[Fact]
	public void WaypointGridDrawsStraightSectionsFromTheStart()
	{
		StartGame();
		WaypointGrid grid = Find("WaypointGrid").GetComponent<WaypointGrid>();
		// Drawing starts at the grid's origin cell.
		grid.DrawStarted(0, 0, null);
		// The click (0.3, 2.8) snaps to the cell (0, 3), and the marker is drawn at z -1, in front
		// of the grid.
		Run("click left 0.3 2.8");
		Assert.Equal(new Vector3(0, 3, -1), Find("WaypointMarker").transform.position);
		Run("click left 2.4 3.4", "click left 5 5");
		// Sections sit at the midpoints of straight runs: (0,0) to (0,3) and (0,3) to (2,3). The
		// diagonal click at (5,5) adds no section.
		Assert.Equal(new[] { new Vector3(0, 1.5f, 0), new Vector3(1, 3, 0) }, Sections(grid).Select(s => s.position));
		Assert.Equal(new Vector3(2, 0.5f, 1), Sections(grid)[1].localScale);
		// After the two right clicks one section is left.
		Run("click right 0 0", "click right 0 0");
		Assert.Single(Sections(grid));
		Run("click left 0 3");
		Assert.Empty(Sections(grid));
		Assert.False(Find("WaypointMarker").activeSelf);
		// Offsetting the grid by half a cell moves the snapped points with it, so (2.4, 3.4) snaps
		// to (2.5, 3.5).
		grid.transform.position = new Vector3(0.5f, 0.5f, 0);
		grid.DrawStarted(0, 0, null);
		Run("click left 2.4 3.4");
		Assert.Equal(new Vector3(2.5f, 3.5f, -1), Find("WaypointMarker").transform.position);
	}

	[Fact]
	public void MapComponentsAnimateTilesSetOpacityAndFlagImporters()
	{
		StartGame();
		Assert.Equal(0.8f, Find("Layer").GetComponent<MeshRenderer>().material.colors["_Color"].a);
		MeshRenderer tile = Find("AnimatedTile").GetComponent<MeshRenderer>();
		// Visibility is sampled every 0.25 seconds. The tile shows for two of every six samples,
		// so its cycle repeats every 1.5 seconds.
		bool[] shown = Enumerable.Range(0, 18).Select(i => { Run("wait 0.25"); return tile.enabled; }).ToArray();
		Assert.Equal("011000011000011000", string.Concat(shown.Select(s => s ? 1 : 0)));
		new GameObject("Importer").AddComponent<ImportBehaviour>().ImportName = "map";
		Output();
		Run("wait 0.05");
		// An importer left in a running scene keeps logging the error, three times within 0.05
		// seconds.
		Assert.Equal(3, Output().Split("error: ImportBehaviour map left in scene").Length - 1);
	}

	/// <summary>
	/// Single throws unless exactly one active droid sits at that height.
	/// </summary>
	static T90 Droid(float y) => Engine.Active<T90>().Single(t => t.transform.position.y == y);

	static string Sprite(Component c) => c.GetComponent<SpriteRenderer>().sprite.name;

	/// <summary>
	/// Children whose objects are destroyed but not yet removed compare as false and are filtered
	/// out.
	/// </summary>
	static Transform[] Sections(WaypointGrid grid) =>
		Enumerable.Range(0, grid.transform.childCount).Select(grid.transform.GetChild).Where(t => t.gameObject).ToArray();
}
