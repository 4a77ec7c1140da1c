/*
 * Heal raises health up to the maximum. Damage that brings it to zero or below either returns the
 * object to its respawn checkpoint at full health or, with none set, destroys it.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
	public float health = 100;
	public float maxHealth = 100;
	Transform respawnCheckpoint = null;	// Where we come back at zero health, if set

	public void Heal(float amount)
	{
		health = Mathf.Min(health + amount, maxHealth);
	}

	public void Damage(float amount)
	{
		health -= amount;

		if (health <= 0)
		{
			if (respawnCheckpoint != null)
			{
				transform.position = respawnCheckpoint.position;
				transform.rotation = respawnCheckpoint.rotation;
				health = maxHealth;
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}

	public void SetRespawnCheckpoint(Transform checkpoint)
	{
		respawnCheckpoint = checkpoint;
	}
}
