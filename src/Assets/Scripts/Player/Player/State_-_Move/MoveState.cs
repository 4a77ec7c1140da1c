using UnityEngine;

public class MoveState : PlayerState
{
	public float moveSpeed = 5;
	public float moveAcceleration = 30;
	public float moveSpeedModifier = 1;
	public float turnSpeed = 180;
	public float turnAcceleration = 3600;

	public float minVerticalTurnDegree = -90;
	public float maxVerticalTurnDegree = 90;

	protected override void OnProcessInput()
	{
		// Get input
		float horizontal = Input.GetAxisRaw("Horizontal");
		float vertical = Input.GetAxisRaw("Vertical");

		PlayerCamera camera = player.playerCamera;

		// Take input from camera right and forward
		Vector3 right = camera.transform.right;
		Vector3 forward = camera.transform.forward;

		// Don't allow vertical movement to factor in
		forward.y = 0;
		// Renormalizing after dropping y keeps walking speed the same however far the camera
		// pitches up or down.
		forward.Normalize();

		// Calculate new movement direction
		Vector3 direction = horizontal * right + vertical * forward;
		// Normalizing keeps diagonal input as fast as straight input; with no input the direction
		// stays zero.
		direction.Normalize();

		// Move
		player.Actor.Motor.Move(new Vector2(direction.x, direction.z), moveSpeed * moveSpeedModifier, moveAcceleration);

		// Process rotational input
		horizontal = Input.GetAxisRaw("Mouse X");
		vertical = -Input.GetAxisRaw("Mouse Y");

		// Rotate player
		Vector2 input = new Vector2(horizontal, vertical);
		player.Actor.Motor.Rotate(input, turnSpeed, turnAcceleration);
	}
}
