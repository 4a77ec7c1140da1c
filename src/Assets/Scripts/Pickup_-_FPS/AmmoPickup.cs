/*
 * Refills ammo on every Attack under the collider whose type matches this pickup's type, adding
 * ammoCount to each.
 */
using UnityEngine;

public class AmmoPickup : Pickup
{
	// Example code
	public AttackType type;
	public int ammoCount;

	protected override void OnPickup(Collider collider)
	{
		Attack[] attacks = collider.GetComponentsInChildren<Attack>();

		if (attacks != null && attacks.Length > 0)
		{
			for (int i = 0; i < attacks.Length; i++)
			{
				// Several matching attacks each receive the full ammoCount.
				if (attacks[i].type == type)
				{
					attacks[i].IncreaseAmmo(ammoCount);
				}
			}
		}
	}
}
