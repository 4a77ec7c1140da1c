/*
 * Fires only while ammo remains: each shot spends one round and casts a ray along the forward
 * axis, damaging any Health on the first collider within range.
 */
using UnityEngine;

public class Attack : MonoBehaviour
{
	public AttackType type;
	public int ammo = 0;
	public float damage = 10;
	public float range = 100;

	public void IncreaseAmmo(int amount)
	{
		ammo += amount;
	}

	// Spends one ammo and damages the health straight ahead
	public void FireAttack()
	{
		if (ammo <= 0)
		{
			return;
		}

		ammo--;
		RaycastHit hit;

		if (Physics.Raycast(transform.position, transform.forward, out hit, range, ~0))
		{
			Health health = hit.collider.GetComponent<Health>();

			if (health != null)
			{
				health.Damage(damage);
			}
		}
	}
}
