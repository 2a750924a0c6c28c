// The game's start: does the engine's part and no more. It registers the scenes, loads the main menu,
// runs frames of 1/60 s and turns typed commands into mouse clicks and UI button presses.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Start();
		string line;
		// Reading stops when standard input runs out, because ReadLine then gives null, or once
		// Application.Quit has set Engine.quit during a frame.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Command(line);
	}

	public static void Start()
	{
		// Parsing and printing use the invariant culture, so "click left 1.5 2" parses and times
		// print with a dot on any machine locale.
		CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		// The engine is reset and the builders are cleared before they are registered, so Start
		// can run again in the same process (the tests call it once per test) without old objects
		// or duplicate builders. The list order fixes the build indices: 0 is the menu and 1 is
		// the game.
		Engine.Reset();
		SceneManager.builders.Clear();
		SceneManager.builders.Add(Scenes.MainMenu);
		SceneManager.builders.Add(Scenes.Game);
		SceneManager.Load(0);
	}

	/// <summary>press NAME, click left|right X Y, wait SECONDS or show.</summary>
	public static void Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 2 && words[0] == "press")
		{
			// Only objects active in their hierarchy count. A Back button under hidden Credits
			// cannot be pressed until Credits is shown. The handler runs at once and no frame is
			// advanced.
			Button button = Engine.objects.Where(g => g.activeInHierarchy && g.name == words[1]).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
			if (button != null)
				button.onClick();
			else
				Console.WriteLine("no active button " + words[1]);
		}
		else if (words.Length == 4 && words[0] == "click" && (words[1] == "left" || words[1] == "right")
			&& float.TryParse(words[2], out float x) && float.TryParse(words[3], out float y))
		{
			Input.mousePosition = new Vector3(x, y, 0);
			// A press only becomes visible to GetMouseButtonDown on the next frame, so one frame
			// is run here to deliver it. Button 0 is left and 1 is right.
			Input.Press(words[1] == "left" ? 0 : 1);
			Engine.Frame();
		}
		else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds))
		{
			// The frame count is seconds divided by the 1/60 s step, rounded. For example, "wait
			// 0.1" gives 6 frames and "wait 0.005" gives 0.3, which rounds to no frame at all.
			// Quitting ends the wait early.
			for (int i = 0; i < Math.Round(seconds / Time.deltaTime) && !Engine.quit; i++)
				Engine.Frame();
		}
		else if (words.Length == 1 && words[0] == "show")
			Show();
		else if (words.Length > 0)
			Console.WriteLine("commands: press NAME, click left|right X Y, wait SECONDS, show");
	}

	/// <summary>Prints what the screen would show.</summary>
	static void Show()
	{
		// Engine.Print prefixes the game time, so each listing can be placed in the log.
		Engine.Print("scene " + SceneManager.GetActiveScene().buildIndex);
		foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy))
		{
			foreach (Component c in g.GetComponents<Component>())
			{
				// Each recognised component gives one printed line. Transforms, behaviours and
				// other components map to null and are skipped. A sprite's colour is shown only
				// when it differs from white.
				string seen = c switch
				{
					SpriteRenderer s => "sprite " + s.sprite?.name + " at " + g.transform.position + (s.color.Equals(Color.white) ? "" : " " + s.color),
					Text t => "text \"" + t.text + "\"",
					Image i => "image " + i.sprite?.name,
					Button => "button",
					MeshRenderer m => "mesh " + (m.enabled ? "enabled" : "disabled") + (m.material != null && m.material.HasProperty("_Color") ? " " + m.material.colors["_Color"] : ""),
					Light l => "light intensity " + l.intensity.ToString("0.00"),
					ParticleSystem p => "particles emitted " + p.emitted,
					_ => null
				};
				if (seen != null)
					Console.WriteLine("  " + g.name + ": " + seen);
			}
		}
	}
}
