using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty scene and runs frames with keys held
public abstract class SceneTest
{
	protected SceneTest()
	{
		// xUnit builds a new instance per test, so every test starts on a cleared scene.
		Engine.Clear();
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.Frame();
	}

	// Held for the frames given, then let go for one
	protected static void Hold(KeyCode key, int frames)
	{
		Input.SetKey(key, true);
		Frames(frames);
		Input.SetKey(key, false);
		// The extra frame lets the release be seen.
		Frames(1);
	}

	protected static void Press(KeyCode key)
	{
		Hold(key, 1);
	}

	// The player of the example's level on a wide floor, its prompt on a text
	protected static Player Rig()
	{
		Level.Floor(Vector3.zero, new Vector3(40, 1, 40));
		Player player = Level.Player(Vector3.zero);
		player.Interactor.promptText = Level.Text("Prompt", null, 200);
		Frames(1);
		return player;
	}

	// A trigger box of a metre
	protected static T Trigger<T>(string name, Vector3 position) where T : Component
	{
		T trigger = Level.Box<T>(name, position, new Vector3(1, 1, 1));
		// Makes overlaps fire trigger events instead of blocking movement.
		trigger.GetComponent<BoxCollider>().isTrigger = true;
		return trigger;
	}

	// Something tagged Player, with health
	protected static GameObject Hero()
	{
		GameObject hero = Level.Box<Health>("Hero", Vector3.zero, new Vector3(1, 1, 1)).gameObject;
		// The triggers react only to this tag.
		hero.tag = "Player";
		return hero;
	}

	// What the speakers played meanwhile
	protected static string Heard(Action action)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// Played clips are written to the console, one name per line.
		Console.SetOut(output);
		action();
		Console.SetOut(console);
		return output.ToString();
	}
}
