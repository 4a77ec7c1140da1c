/*
 * Adds this pickup's key type to the collider's Keyring, if that object has one.
 */
using UnityEngine;

public class KeyPickup : Pickup
{
	// Example code
	public KeyType type;

	protected override void OnPickup (Collider collider)
	{
		Keyring keyring = collider.GetComponent<Keyring>();

		if (keyring != null)
		{
			keyring.AddKey(type);
		}
	}
}
