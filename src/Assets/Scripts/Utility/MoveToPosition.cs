/*
 * Once Move is called, each frame steps the object toward the target by speed times the frame
 * time, and it stops on arrival.
 */
using UnityEngine;

public class MoveToPosition : MonoBehaviour
{
	public Vector3 position;	// Where to go
	public float speed = 1;
	bool isMoving = false;

	public void Move()
	{
		isMoving = true;
	}

	void Update()
	{
		if (!isMoving)
		{
			return;
		}

		transform.position = Vector3.MoveTowards(transform.position, position, speed * Time.deltaTime);

		if (transform.position == position)
		{
			isMoving = false;
		}
	}
}
