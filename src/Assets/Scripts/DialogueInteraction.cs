/*
 * Runs a multi-line conversation: OnInteract shows the first line through the shared DialogueBox
 * and subscribes to its Finished event, and each OnFinish call shows the next line until the lines
 * run out. At the end it gives back interaction and player control, hides the box, unsubscribes,
 * adds an objective if one is set and activates enableTarget.
 */
using UnityEngine;

public class DialogueInteraction : Interaction
{
	private Interactor interactor = null;
	public string speakerName = null;

	[TextArea]
	public string[] dialogueLines;
	private int index = 0;

	public GameObject enableTarget;
	private bool isDelaying = false;

	public string objective;


	public bool isMale = true;
	public bool deactivateOnTrigger = true;

	//the text typing speed, higher = faster
	public float typeSpeedModifier = 1;
	public bool lockPlayer = true;

	public override string Prompt
	{
		get { return "Talk to " + speakerName; }
	}

	/// <summary>
	/// isDelaying is set when a conversation ends and cleared here on the next frame, so OnInteract
	/// ignores calls made in between.
	/// </summary>
	void Update()
	{
		if (isDelaying)
		{
			isDelaying = false;
		}
	}

	protected override void OnInteract(Interactor interactor)
	{
		if (isDelaying)
		{
			return;
		}

		if(dialogueLines.Length == 0) return;
		this.interactor = interactor;
		interactor.canInteract = false;

		index = 0;
		if(lockPlayer) LockPlayer(true);
		DialogueBox.Instance.Show(speakerName, dialogueLines[0], isMale, typeSpeedModifier);
		DialogueBox.Instance.Finished += OnFinish;

		if(deactivateOnTrigger) gameObject.SetActive(false);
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
			isDelaying = true;
			interactor.canInteract = true;
			if(lockPlayer) LockPlayer(false);
			DialogueBox.Instance.Hide();
			// Unsubscribing keeps later completions of the shared box from advancing this
			// conversation.
			DialogueBox.Instance.Finished -= OnFinish;


			if (!string.IsNullOrEmpty(objective))
			{
				Objective script = FindObjectOfType<Objective>();
				script.AddObjective(objective);
			}

			

			enableTarget.SetActive(true);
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
