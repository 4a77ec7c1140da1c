/*
 * On interaction, stores the interactor, disables its interaction and, when lockPlayer is set,
 * takes control from the player.
 */
using UnityEngine;

public class PickUpInteraction : Interaction
{
	private Interactor interactor = null;
	public string objectName = null;
	private bool isDelaying = false;

	[TextArea]
	public float typeSpeedModifier = 1;
	public bool lockPlayer = true;

	public override string Prompt
	{
		get { return "Pick up " + objectName; }
	}

	protected override void OnInteract(Interactor interactor)
	{
		this.interactor = interactor;
		interactor.canInteract = false;

		if (lockPlayer) LockPlayer(true);
	}

	void LockPlayer(bool value)
	{
		// With no Player instance, locking does nothing; when control is removed, the motor is
		// stopped too.
		Player player = Player.Instance;
		if (player != null)
		{
			player.CanControl = !value;
			if (!player.CanControl) player.Actor.Motor.Stop();
		}
	}
}
