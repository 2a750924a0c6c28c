// Builds the game's two scenes in code, in their plainest working form (the engine's scene files are
// not part of the sources); art and sounds are named blank placeholders.
using System;
using System.Linq;
using Tiled2Unity;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>Build index 0.</summary>
	public static void MainMenu()
	{
		GameObject menu = Make("Menu");
		MenuController controller = menu.AddComponent<MenuController>();
		controller.clickSound = new AudioClip { name = "Click" };
		menu.AddComponent<AudioSource>();
		GameObject main = Make("MainMenu", menu);
		// Each button holds a delegate to a controller method, so "press Start" calls StartGame
		// directly.
		MakeButton("Start", main, controller.StartGame);
		MakeButton("Credits", main, controller.ShowCredits);
		MakeButton("Exit", main, controller.Exit);
		GameObject credits = Make("Credits", menu);
		credits.AddComponent<Text>().text = "Credits";
		// Credits starts hidden. Its Back button is created underneath it and stays unreachable by
		// "press" until Credits is activated.
		credits.SetActive(false);
		MakeButton("Back", credits, controller.HideCredits);
		MakeSoundManager();
	}

	/// <summary>Build index 1: the enemy on the left fires to the right at the ship, the border lies beyond it.</summary>
	public static void Game()
	{
		// Camera.main returns the first active Camera, and this is the only one the scene makes.
		Make("Main Camera").AddComponent<Camera>();
		MakeSoundManager();

		GameObject shipObject = Make("Ship");
		Ship ship = shipObject.AddComponent<Ship>();
		GameObject targets = Make("Targets", shipObject);
		string[] systems = { "WarpDrive1", "WarpDrive2", "GravityGenerator", "ShieldGenerator", "PowerCore" };
		// Each row is paired by index with a name in systems and is local to Targets under the
		// ship. For example, i = 4 puts PowerCore at (-2, 0).
		float[,] systemPositions = { { 3, 2 }, { 3, -2 }, { 0, 1.5f }, { 0, -1.5f }, { -2, 0 } };
		for (int i = 0; i < systems.Length; i++)
		{
			GameObject g = Make(systems[i], targets, systemPositions[i, 0], systemPositions[i, 1], 0, "target");
			Draw(g, "Blank");
			AddBox(g, 1, 1, true);
			HitTarget target = g.AddComponent<HitTarget>();
			// These fields are set right after AddComponent and before any frame runs, so the
			// behaviour's Awake and Start, which come on the next frame, already see them.
			target.hitChance = 0.1f;
			target.health = 100;
			target.empty = Placeholder("Blank");
			target.patch = Placeholder("Patch");
			target.idleAnim = Frames("Idle", 2);
			target.damagedAnim = Frames("Damaged", 2);
			target.criticalSprite = Placeholder("Critical");
			// Frames("Hole", 1) gives a one-element array holding Hole1.
			target.holeSprites = Frames("Hole", 1);
		}
		GameObject shields = Make("Shields", shipObject);
		for (int i = 0; i < 3; i++)
		{
			// Shield1 to Shield3 sit at x = -6, -5 and -4, between the enemy at x = -10 and the
			// ship's parts. Each is a thin, tall trigger box.
			GameObject shield = Make("Shield" + (i + 1), shields, -6 + i, 0, 0, "shield");
			Draw(shield, "Shield");
			AddBox(shield, 0.2f, 10, true);
		}
		foreach (float y in new[] { 2f, -2f })
		{
			GameObject glow = Make("EngineGlow", shipObject, 4.5f, y);
			Draw(glow, "EngineGlow");
			glow.AddComponent<EngineGlow>();
		}
		GameObject hull = Make("HullTargets", shipObject);
		float[,] hullPositions = { { -2, 2.5f }, { -2, -2.5f }, { 1.5f, 0 }, { 5, 0 } };
		for (int i = 0; i < 4; i++)
		{
			// Hull boxes are solid rather than triggers and have no Rigidbody2D, so the physics
			// step pairs them only with bodies such as the T90.
			GameObject g = Make("Hull" + (i + 1), hull, hullPositions[i, 0], hullPositions[i, 1], 0, "hullTarget");
			Draw(g, "Hull");
			AddBox(g, 1, 1, false);
			HullTarget target = g.AddComponent<HullTarget>();
			target.health = 100;
			target.normalSprite = Placeholder("Hull");
			target.damagedSprite = Frames("Breach", 3);
			target.repairedSprite = Frames("Repair", 5);
		}
		ship.mHullTargets = hull;

		GameObject explosion = Make("Explosion");
		explosion.AddComponent<Explosion>();
		Make("Particles", explosion).AddComponent<ParticleSystem>();
		Make("Light", explosion).AddComponent<Light>();
		// Engine.Prefab takes the object and its children out of the live list. The template then
		// gets no messages, no physics and no "press" lookups while it waits to be copied.
		ship.explosionPrefab = Engine.Prefab(explosion);
		ship.mDistanceText = Make("DistanceText").AddComponent<Text>();

		GameObject enemyObject = Make("Enemy", null, -10, 0);
		Draw(enemyObject, "Enemy");
		Enemy enemy = enemyObject.AddComponent<Enemy>();
		GameObject laser = Make("Laser");
		Draw(laser, "Laser");
		laser.AddComponent<Laser>();
		// With a Rigidbody2D the laser moves by its velocity each frame. Its trigger box then
		// reports enters against the trigger boxes of the shields, the targets and the border,
		// which have no body of their own.
		laser.AddComponent<Rigidbody2D>();
		AddBox(laser, 0.5f, 0.2f, true);
		enemy.laserPrefab = Engine.Prefab(laser);
		enemy.ship = shipObject;
		ship.enemy = enemyObject;
		// The border sits at x = 10, past the ship's right-most part at x = 5. It is a trigger box
		// 20 units tall.
		AddBox(Make("Border", null, 10, 0, 0, "border"), 0.5f, 20, true);

		GameObject robotsObject = Make("Robots");
		Robots robots = robotsObject.AddComponent<Robots>();
		Make("T90s", robotsObject);
		GameObject spawners = Make("Spawners", robotsObject);
		foreach (float y in new[] { 1.5f, -1.5f })
		{
			// The two spawners sit at (6, 1.5) and (6, -1.5) under Spawners.
			GameObject g = Make("Spawner", spawners, 6, y);
			Draw(g, "Spawner");
			Spawner spawner = g.AddComponent<Spawner>();
			spawner.normalSprite = Placeholder("Spawner");
			spawner.busySprite = Placeholder("SpawnerBusy");
		}
		GameObject droid = Make("T90");
		droid.AddComponent<T90>();
		Draw(droid, "T90");
		droid.AddComponent<Rigidbody2D>();
		// The droid has both a body and a solid box. Overlapping a hull box therefore sends
		// collision-enter on the first frame and collision-stay on later ones.
		AddBox(droid, 0.6f, 0.6f, false);
		robots.T90Prefab = Engine.Prefab(droid);
		robots.ship = shipObject;

		GameObject clickTarget = Make("ClickTarget");
		clickTarget.AddComponent<ClickTarget>().gridSize = 1;
		ship.clickTarget = clickTarget;
		// The ship and the robots share one ClickTarget object rather than each having its own
		// copy.
		robots.ClickTargetGO = clickTarget;

		GameObject gridObject = Make("WaypointGrid");
		WaypointGrid grid = gridObject.AddComponent<WaypointGrid>();
		GameObject section = Make("PathSection");
		Draw(section, "Path");
		grid.mPathSection = Engine.Prefab(section);
		// Unlike the path section, the marker is left in the live scene and is not a prefab.
		grid.waypointTarget = Make("WaypointMarker");
		Draw(grid.waypointTarget, "Marker");
		grid.gridSize = 1;

		GameObject summary = Make("Summary");
		IngameMenuController menu = summary.AddComponent<IngameMenuController>();
		menu.summaryText = Make("SummaryText", summary).AddComponent<Text>();
		foreach (string name in new[] { "Tribbler", "Tribbler2" })
		{
			GameObject tribbler = Make(name, summary);
			tribbler.AddComponent<Image>();
			TribblerAnim anim = tribbler.AddComponent<TribblerAnim>();
			anim.frames = Frames("Tribbler", 3);
			// Each Tribbler's button is bound to its own animator's Clicked.
			tribbler.AddComponent<Button>().onClick = anim.Clicked;
		}
		MakeButton("Restart", summary, menu.OnRestartClicked);
		MakeButton("Return", summary, menu.OnReturnClicked);
		// The summary starts hidden, so its Restart and Return buttons cannot be pressed until it
		// is activated.
		summary.SetActive(false);
		ship.mSummaryScreen = summary;

		GameObject map = Make("Map");
		GameObject layer = Make("Layer", map);
		Material material = new Material { name = "MapMaterial" };
		// Setting _Color is what lets Show print this layer's material colour.
		material.SetColor("_Color", Color.white);
		layer.AddComponent<MeshRenderer>().material = material;
		layer.AddComponent<TiledInitialShaderProperties>().InitialOpacity = 0.8f;
		layer.AddComponent<SortingLayerExposed>();
		GameObject tile = Make("AnimatedTile", map);
		tile.AddComponent<MeshRenderer>();
		TileAnimator animator = tile.AddComponent<TileAnimator>();
		animator.StartTime = 0.5f;
		animator.Duration = 0.5f;
		animator.TotalAnimationTime = 1.5f;
	}

	static void MakeSoundManager()
	{
		GameObject g = Make("SoundManager");
		g.AddComponent<AudioSource>();
		SoundManager sounds = g.AddComponent<SoundManager>();
		// Reflection gives every public AudioClip field a clip named after the field. A new clip
		// field is therefore filled without any change here.
		foreach (var field in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
			field.SetValue(sounds, new AudioClip { name = field.Name });
	}

	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
	{
		// The GameObject constructor adds the object to Engine.objects, so it is part of the live
		// scene at once.
		GameObject g = new GameObject(name) { tag = tag };
		// The parent is set before localPosition, so x, y and z are read relative to the parent. A
		// null parent leaves the object at the root.
		g.transform.SetParent(parent?.transform, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// The button gets its own child object under parent, named after the button, and that name is
	/// what "press" looks up.
	/// </summary>
	static void MakeButton(string name, GameObject parent, Action onClick) => Make(name, parent).AddComponent<Button>().onClick = onClick;

	static Sprite Placeholder(string name) => new Sprite { name = name };

	/// <summary>
	/// Numbering starts at 1: Frames("Breach", 3) gives Breach1, Breach2 and Breach3.
	/// </summary>
	static Sprite[] Frames(string name, int count) => Enumerable.Range(1, count).Select(i => Placeholder(name + i)).ToArray();

	static void Draw(GameObject g, string sprite) => g.AddComponent<SpriteRenderer>().sprite = Placeholder(sprite);

	static void AddBox(GameObject g, float width, float height, bool trigger)
	{
		// width and height are the full size of the box, which is centred on the object's
		// position.
		Collider2D box = g.AddComponent<Collider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
	}
}
