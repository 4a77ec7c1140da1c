/*
 * Airborne player state that keeps MoveState's steering and switches to groundState once the
 * motor's Grounded event reports true.
 */
using UnityEngine;

public class FallState : MoveState
{
	public GroundState groundState;
	public float jumpSpeed = 30;

	protected override void OnEnterState()
	{
		base.OnEnterState();
		player.Actor.Motor.Grounded += OnGrounded;
	}

	protected override void OnExitState()
	{
		base.OnExitState();
		// Unsubscribing here stops a later landing from pulling the player out of whatever state
		// follows.
		player.Actor.Motor.Grounded -= OnGrounded;
	}

	protected override void OnProcessInput()
	{
		base.OnProcessInput();

		// Space only acts while still rising, and it sets VerticalVelocity to jumpSpeed (30 by
		// default) rather than adding to it.
		if (Input.GetKeyDown(KeyCode.Space) && player.Actor.Motor.VerticalVelocity > 0)
		{
			player.Actor.Motor.VerticalVelocity = jumpSpeed;
		}
	}

	void OnGrounded(bool isGrounded)
	{
		if (isGrounded)
		{
			player.TransitionToState(groundState);
		}
	}
}
