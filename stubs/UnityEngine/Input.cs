// A stand-in for Unity's engine, written from what this project calls: time, input, screen and log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static bool inFixedStep = false;

		public static float timeScale = 1;
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float unscaledDeltaTime { get { return 0.02f; } }
		/// <summary>
		/// A frame always counts as 0.02 s times the time scale; Unity measures the real frame
		/// time.
		/// </summary>
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : 0.02f * timeScale; } }
	}

	public enum KeyCode
	{
		None,
		Space,
		E,
		D,
		W,
		A,
		S,
		Q,
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow,
		Mouse0
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) held.Add(key);
			else held.Remove(key);
		}

		public static void SetAxis(string axis, float value)
		{
			axes[axis] = value;
		}

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		// Held this frame, not the last
		public static bool GetKeyDown(KeyCode key)
		{
			return held.Contains(key) && !heldLastFrame.Contains(key);
		}

		public static float GetAxis(string axis)
		{
			// Keys give -1, 0 or 1 at once here; Unity's GetAxis eases toward those values by the
			// input manager's sensitivity and gravity, and only GetAxisRaw jumps straight there.
			if (axis == "Horizontal") return Pair(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
			if (axis == "Vertical") return Pair(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
			float value;
			return axes.TryGetValue(axis, out value) ? value : 0;
		}

		public static float GetAxisRaw(string axis)
		{
			return GetAxis(axis);
		}

		static float Pair(KeyCode positive, KeyCode positiveArrow, KeyCode negative, KeyCode negativeArrow)
		{
			float value = 0;
			if (GetKey(positive) || GetKey(positiveArrow)) value += 1;
			if (GetKey(negative) || GetKey(negativeArrow)) value -= 1;
			return value;
		}

		internal static void NextFrame()
		{
			heldLastFrame = new HashSet<KeyCode>(held);
		}

		internal static void Reset()
		{
			held.Clear();
			heldLastFrame.Clear();
			axes.Clear();
		}
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static bool lockCursor = false;

		internal static void Reset()
		{
			lockCursor = false;
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
		}
	}

	public enum CursorLockMode
	{
		None,
		Locked
	}

	public static class Cursor
	{
		public static CursorLockMode lockState = CursorLockMode.None;
		public static bool visible = true;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine(message);
		}
	}
}
