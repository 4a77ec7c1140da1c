/*
 * Flies a rigidbody: mouse motion turns pitch and yaw, and the movement axes accelerate it
 * relative to where it faces. Update ignores input during a short start delay, then rotates before
 * moving, so movement uses this frame's new forward and right vectors.
 */
using UnityEngine;

public class PlayerShip : MonoBehaviour
{
	public float moveAcceleration;
	public float moveDrag;
	public float maxMoveSpeed;
	public float rotateSpeed;

	/// <summary>
	/// Seconds to wait after start; each frame until it runs out, Update returns without rotating
	/// or moving.
	/// </summary>
	float initializeTimer = 0.2f;

	// Use this for initialization
	void Start ()
	{
		Screen.lockCursor = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (initializeTimer > 0)
		{
			initializeTimer -= Time.deltaTime;
			return;
		}

		UpdateRotation();
		UpdateMovement();
	}

	void UpdateRotation()
	{
		Vector3 euler = transform.rotation.eulerAngles;

		float mouseX = Input.GetAxis("Mouse X");
		float mouseY = Input.GetAxis("Mouse Y");

		euler.x += -mouseY * rotateSpeed * Time.deltaTime;
		euler.y += mouseX * rotateSpeed * Time.deltaTime;

		// Euler x is reported from 0 to 360, so pitch is clamped to 90 degrees either way; for
		// example, 95 becomes 90 and 200 becomes 270.
		if (euler.x > 90 && euler.x < 180)
		{
			euler.x = 90;
		}
		else if (euler.x >= 180 && euler.x < 270)
		{
			euler.x = 270;
		}

		transform.rotation = Quaternion.Euler(euler);
	}

	void UpdateMovement()
	{
		Vector3 moveVelocity = GetComponent<Rigidbody>().velocity;

		float x = Input.GetAxis("Horizontal");
		float y = Input.GetAxis("Vertical");

		if (x != 0 || y != 0)
		{
			Vector3 dir = Vector3.zero;
			dir += transform.forward * y;
			dir += transform.right * x;
			moveVelocity += dir * moveAcceleration * Time.deltaTime;
			moveVelocity = Vector3.ClampMagnitude(moveVelocity, maxMoveSpeed);
		}
		else
		{
			// With no input, speed drops by moveDrag per second until it reaches zero, without
			// reversing direction.
			moveVelocity = Vector3.MoveTowards(moveVelocity, Vector3.zero, moveDrag * Time.deltaTime);
		}

		GetComponent<Rigidbody>().velocity = moveVelocity;
	}
}
