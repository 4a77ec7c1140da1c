/*
 * Makes this trigger's transform the respawn point for an entering object that has Health.
 */
using UnityEngine;

public class RespawnCheckpointTrigger : SpatialTrigger
{
	protected override void OnTrigger(Collider collider)
	{
		Health health = collider.GetComponent<Health>();

		if (health != null)
		{
			health.SetRespawnCheckpoint(transform);
		}
	}
}
