// Stand-in for the Unity engine (not the engine's code): rendering, sound, light, particles and UI,
// kept as plain state that the example prints; art and sounds are named blank placeholders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	/// <summary>Prints the game time and the clip's name instead of playing it.</summary>
	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip) => Engine.Print("sound " + clip?.name);
	}

	public class ParticleSystem : Component
	{
		public int emitted;
		public void Emit(int count) => emitted += count;
	}

	public class Light : Component
	{
		public float intensity;
	}

	public class Material : Object
	{
		public Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public bool HasProperty(string property) => colors.ContainsKey(property);
		public void SetColor(string property, Color color) => colors[property] = color;
	}

	public class MeshRenderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public Sprite sprite;
	}

	/// <summary>The host presses it by name.</summary>
	public class Button : Component
	{
		public Action onClick;
	}
}
