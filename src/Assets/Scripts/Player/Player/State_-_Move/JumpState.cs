/*
 * Airborne movement state that listens to the motor's Grounded event while it is active and
 * returns to groundState once contact is reported.
 */
using UnityEngine;

public class JumpState : MoveState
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
		player.Actor.Motor.Grounded -= OnGrounded;
	}

	protected override void OnProcessInput()
	{
		base.OnProcessInput();
	}

	void OnGrounded(bool isGrounded)
	{
		if (isGrounded)
		{
			player.TransitionToState(groundState);
		}
	}
}
