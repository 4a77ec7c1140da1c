/*
 * Heals the collider's own Health by healAmount, and does nothing if that object has no Health.
 */
using UnityEngine;

public class HealthPickup : Pickup
{
	// Example code
	public float healAmount;

	protected override void OnPickup(Collider collider)
	{
		Health health = collider.GetComponent<Health>();

		if (health != null)
		{
			health.Heal(healAmount);
		}
	}
}
