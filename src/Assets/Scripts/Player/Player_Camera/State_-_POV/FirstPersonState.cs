using UnityEngine;

public class FirstPersonState : PlayerCameraState
{
	protected override void OnEnterState()
	{
		// Assume the actor handles themselves and sorts themselves out rotation and position wise.
		// We should be a direct child of them so reset our local position.
		playerCamera.transform.localPosition = Vector3.zero;
		playerCamera.transform.localRotation = Quaternion.identity;
	}
}
