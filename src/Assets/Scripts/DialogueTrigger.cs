/*
 * When the player enters the trigger, the trigger shows its lines one at a time in the shared
 * DialogueBox and moves to the next line on each Finished event. After the last line it hides the
 * box and unsubscribes. It can also lock player control for the length of the conversation.
 */
using UnityEngine;

public class DialogueTrigger : MonoBehaviour
{
	public string speakerName = null;
	[TextArea]
	public string[] dialogueLines;
	private int index = 0;
	public bool lockPlayer = false;
	public bool isMale = true;

	//the text typing speed, higher = faster
	public float typeSpeedModifier = 1;
	public bool deactivateOnTrigger = true;

	void OnTriggerEnter(Collider collider)
	{
		if(collider.CompareTag("Player"))
		{
			if(dialogueLines.Length == 0) return;
			index = 0;

			if(lockPlayer) LockPlayer(true);
			DialogueBox.Instance.Show(speakerName, dialogueLines[0], isMale, typeSpeedModifier);
			// Removing the handler before adding it keeps a repeat trigger from subscribing twice.
			DialogueBox.Instance.Finished -= OnFinish;
			DialogueBox.Instance.Finished += OnFinish;

			if(deactivateOnTrigger) gameObject.SetActive(false);
		}
	}

	void OnFinish()
	{
		index++;
		if(index < dialogueLines.Length)
		{
			DialogueBox.Instance.Show(speakerName, dialogueLines[index], isMale, typeSpeedModifier);
		}
		else
		{
			if(lockPlayer) LockPlayer(false);
			DialogueBox.Instance.Hide();
			DialogueBox.Instance.Finished -= OnFinish;
		}
	}

	void LockPlayer(bool value)
	{
		Player player = Player.Instance;
		if(player != null)
		{
			player.CanControl = !value;
			if(!player.CanControl) player.Actor.Motor.Stop();
		}
	}
}
