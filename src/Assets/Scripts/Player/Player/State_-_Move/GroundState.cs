/*
 * Movement state for standing on ground. Space starts a jump through the actor's motor and
 * switches to jumpState, and losing ground contact also switches there. The Grounded handler is
 * subscribed only while this state is active.
 */
using UnityEngine;

public class GroundState : MoveState
{
	public JumpState jumpState;
	public float jumpSpeed = 30;
	public float jumpGravity = 40;
	public float jumpTerminalVelocity = 20;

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

		if (Input.GetKeyDown(KeyCode.Space) && jumpState != null)
		{
			player.Actor.Motor.Jump(jumpSpeed, jumpGravity);
			player.TransitionToState(jumpState);
		}
	}

	void OnGrounded(bool isGrounded)
	{
		if (!isGrounded)
		{
			// Walking off an edge enters jumpState without calling Jump.
			player.TransitionToState(jumpState);
		}
	}
}
