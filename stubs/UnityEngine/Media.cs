// A stand-in for Unity's engine, written from what this project calls: animation, sound, cameras, rendering and text measuring.
// Nothing is drawn or played: clips and animator values are only recorded.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		// Moves toward the value by deltaTime / dampTime of the gap, at most all of it
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			float current = GetFloat(name);
			float portion = dampTime > 0 ? Math.Min(1, deltaTime / dampTime) : 1;
			floats[name] = current + (value - current) * portion;
		}

		public float GetFloat(string name)
		{
			float value;
			return floats.TryGetValue(name, out value) ? value : 0;
		}

		// No clips play, so there is no motion of the root
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Vector3 rootPosition { get { return transform.position + deltaPosition; } }
	}

	public class AudioClip : Object
	{
	}

	// The speaker's stand-in writes the clip's name to standard output
	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine(clip.name);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Console.WriteLine(clip.name);
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		// From the camera's position through that pixel; the screen's centre is straight ahead
		public Ray ScreenPointToRay(Vector3 position)
		{
			float scale = (float)Math.Tan(fieldOfView * Math.PI / 360) / (Screen.height / 2f);
			Vector3 local = new Vector3((position.x - Screen.width / 2f) * scale, (position.y - Screen.height / 2f) * scale, 1);
			return new Ray(transform.position, transform.rotation * local);
		}
	}

	public class Material : Object
	{
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class Font : Object
	{
	}

	public class TextMesh : Component
	{
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	public class GUIStyle
	{
		public bool richText = false;
		public Font font;
		public int fontSize = 0;

		// A fixed advance of half the font size a character; rich-text tags take no room.
		// A text is as wide as its widest line, and as tall as the font size times its lines
		public Vector2 CalcSize(GUIContent content)
		{
			string text = richText ? Regex.Replace(content.text, "<[^>]*>", "") : content.text;
			string[] lines = text.Split('\n');
			int widest = 0;
			foreach(string line in lines)
			{
				widest = Math.Max(widest, line.Length);
			}
			return new Vector2(widest * fontSize / 2f, fontSize * lines.Length);
		}
	}

	// Editor drawing, not rebuilt
	public static class Gizmos
	{
		public static Color color;

		public static void DrawRay(Vector3 from, Vector3 direction)
		{
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}
}
