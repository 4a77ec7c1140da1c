using System;
using UnityEngine;

// The start: plays the example level from typed lines, one line a step.
// A line holds the keys (KeyCode names, or - for none), mouse=DX,DY for the mouse axes and *N to hold them for N frames.
public static class Program
{
	public static void Main()
	{
		DialogueInteraction guide;
		Item crate;
		Player player = Level.Build(out guide, out crate);
		Objective objective = UnityEngine.Object.FindObjectOfType<Objective>();
		// One frame runs before any line is read, so the first printed state already follows a
		// frame of the level.
		Engine.Frame();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			int frames = 1;
			float mouseX = 0;
			float mouseY = 0;
			// All keys are released at each line, so a key stays held only for the frames of the
			// line that names it.
			foreach (KeyCode key in Enum.GetValues(typeof(KeyCode))) Input.SetKey(key, false);
			foreach (string word in line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
			{
				if (word == "-") continue;
				// If several *N words are given, the last one wins.
				if (word.StartsWith("*")) frames = int.Parse(word.Substring(1));
				else if (word.StartsWith("mouse="))
				{
					string[] axes = word.Substring(6).Split(',');
					mouseX = float.Parse(axes[0]);
					mouseY = float.Parse(axes[1]);
				}
				else Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), word), true);
			}
			// The axes are set at every line, so a line without mouse= puts both back to 0.
			Input.SetAxis("Mouse X", mouseX);
			Input.SetAxis("Mouse Y", mouseY);
			for (int i = 0; i < frames; i++) Engine.Frame();

			DialogueBox box = DialogueBox.Instance;
			bool talking = box.IsDisplayingDialogue;
			Vector3 p = player.transform.position;
			Console.WriteLine("pos=(" + Format(p.x) + ", " + Format(p.y) + ", " + Format(p.z) + ") yaw=" + player.transform.eulerAngles.y.ToString("F0")
				+ " prompt=\"" + player.Interactor.promptText.text + "\" objective=\"" + objective.text.text
				+ "\" speaker=\"" + (talking ? box.actorText.text : "") + "\" text=\"" + (talking ? box.dialogueText.text : "")
				+ "\" held=" + (crate.isPickedUp ? crate.itemName : "-"));
		}
	}

	static string Format(float value)
	{
		// Adding 0 turns a negative zero into plain zero, so -0.001 prints as 0.00, not -0.00.
		return (Math.Round(value, 2) + 0f).ToString("F2");
	}
}
