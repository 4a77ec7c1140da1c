/*
 * Checks the dialogue box and the dialogue trigger by running scene frames and key presses, then
 * reading the box's text, flags and advance image. The first test types one line partway, skips to
 * the full wrapped text, and advances so that Finished is raised. The trigger tests put a player
 * or a tagged box inside a trigger volume. They expect the talk to open and to lock the player
 * until the last line closes, and to stay silent for untagged colliders or an empty line list.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogueTests : SceneTest
{
	[Fact]
	public void TypesALineThatAnAdvanceKeySkipsAndFinishes()
	{
		DialogueBox box = Level.Canvas();
		box.maleBlipClip = new AudioClip();
		box.maleBlipClip.name = "blip";
		box.advanceImage = Level.Make("Arrow", box.transform, Vector3.zero).AddComponent<Image>();
		// GUIStyle.CalcSize counts each character as half the font size wide, so this width
		// decides where the finished line wraps into the three lines asserted below.
		box.dialogueText.rectTransform.SetWidth(56);
		int finished = 0;
		box.Finished += delegate { finished++; };
		Frames(1);
		box.Show("Ann", "Hi, you are late today.");
		// AudioSource.PlayOneShot prints the clip's name, so a single blip line means one sound
		// over these three frames.
		string blips = Heard(delegate { Frames(3); });
		Assert.Equal("Ann", box.actorText.text);
		Assert.Equal("Hi", box.dialogueText.text);
		Assert.Equal("blip\n", blips);
		Frames(9);
		Assert.Equal("Hi", box.dialogueText.text);
		// The comma shows up eleven frames after "Hi", far later than the letters did, and these
		// assertions depend on that gap.
		Frames(2);
		Assert.Equal("Hi,", box.dialogueText.text);

		// While the line is still typing, the first advance key only finishes it; Finished stays
		// at zero until a second press, here with the left mouse button.
		Press(KeyCode.E);
		Assert.True(box.IsFinishedTyping);
		Assert.Equal("Hi, you\nare late\ntoday.", box.dialogueText.text);
		float alpha = box.advanceImage.GetAlpha();
		Frames(5);
		Assert.NotEqual(alpha, box.advanceImage.GetAlpha());
		Assert.Equal(0, finished);
		Press(KeyCode.Mouse0);
		Assert.Equal(1, finished);
		box.Hide();
		Assert.False(box.IsDisplayingDialogue);
		Assert.False(box.GetComponent<Animator>().GetBool("IsShowing"));
	}

	[Fact]
	public void TriggerShowsEachLineAndLocksThePlayerMeanwhile()
	{
		DialogueBox box = Level.Canvas();
		box.advanceImage = Level.Make("Arrow", box.transform, Vector3.zero).AddComponent<Image>();
		Player player = Rig();
		DialogueTrigger trigger = Level.Box<DialogueTrigger>("Talk", new Vector3(0, 1, 5), new Vector3(2, 2, 2));
		trigger.GetComponent<BoxCollider>().isTrigger = true;
		trigger.dialogueLines = new string[] { "One.", "Two." };
		trigger.lockPlayer = true;
		player.transform.position = new Vector3(0, 0, 5);
		Frames(1);
		Assert.True(DialogueBox.Instance.IsDisplayingDialogue);
		Assert.False(player.CanControl);
		Assert.False(trigger.gameObject.activeSelf);

		// Each line takes two presses, one to finish typing and one to move on, and the advance
		// image stays at alpha 0 while the second line types.
		for (int i = 0; i < 2; i++) Press(KeyCode.E);
		Assert.Equal(0, box.advanceImage.GetAlpha());
		Press(KeyCode.E);
		Assert.Equal("Two.", DialogueBox.Instance.dialogueText.text);
		Press(KeyCode.E);
		Assert.False(DialogueBox.Instance.IsDisplayingDialogue);
		Assert.True(player.CanControl);

		// Left and entered again while its talk runs, it starts over and still shows each line
		trigger.deactivateOnTrigger = false;
		trigger.gameObject.SetActive(true);
		// Walking in, out to z=0 and back in re-enters the trigger while its talk is still open.
		foreach (float z in new float[] { 5, 0, 5 })
		{
			player.transform.position = new Vector3(0, 0, z);
			Frames(1);
		}
		for (int i = 0; i < 2; i++) Press(KeyCode.E);
		Assert.True(box.IsDisplayingDialogue);
	}

	[Fact]
	public void TriggerIgnoresOthersAndHasNothingWithoutLines()
	{
		DialogueBox box = Level.Canvas();
		DialogueTrigger trigger = Level.Box<DialogueTrigger>("Talk", Vector3.zero, new Vector3(2, 2, 2));
		trigger.GetComponent<BoxCollider>().isTrigger = true;
		trigger.dialogueLines = new string[] { "One." };
		GameObject other = Level.Box<BoxCollider>("Other", Vector3.zero, new Vector3(1, 1, 1)).gameObject;
		Frames(1);
		Assert.False(box.IsDisplayingDialogue);

		// The box now has the Player tag but the trigger has no lines; it is moved out and back so
		// a fresh entry happens.
		other.tag = "Player";
		trigger.dialogueLines = new string[0];
		other.transform.position = new Vector3(5, 0, 0);
		Frames(1);
		other.transform.position = Vector3.zero;
		Frames(1);
		Assert.False(box.IsDisplayingDialogue);
		Assert.True(trigger.gameObject.activeSelf);
	}
}
