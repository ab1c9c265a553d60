// Stands in for the Unity engine's particles, sound, animation, rendering and GUI. Nothing is drawn
// or heard: each keeps the state that scripts set and read back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public float pitch = 1;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// PlayOneShot ignores its clip in this stub, where Unity plays it once.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	public class Animator : Behaviour
	{
		private Dictionary<string, bool> bools = new Dictionary<string, bool>();

		internal override void Cloned() { bools = new Dictionary<string, bool>(bools); }

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool value; return bools.TryGetValue(name, out value) && value; }
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1);

		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; }
	}

	// As in Unity, material and materials are this renderer's own copies.
	public class Renderer : Component
	{
		public bool enabled = true;
		private Material[] own = new Material[] { new Material() };

		internal override void Cloned() { materials = own; }

		public Material material { get { return own[0]; } set { own = new Material[] { new Material(value) }; } }

		public Material[] materials {
			get { return (Material[])own.Clone(); }
			set { own = System.Array.ConvertAll(value, m => new Material(m)); }
		}
	}

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
		public Material material = new Material();
	}

	public class GUIStyle { }

	public static class GUI
	{
		public static void Box(Rect position, string text, GUIStyle style) { }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 here; Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}
}
