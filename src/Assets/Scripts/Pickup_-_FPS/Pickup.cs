using UnityEngine;

public abstract class Pickup : MonoBehaviour
{
	public AudioClip pickupClip;	// The sound to play when picked up. Can be extended to be unique per child class.
	public string targetTriggerTag = "Player";	// Trigger tag to pickup this item.

	protected abstract void OnPickup(Collider collider);	// Logic for picking up an item

	// Triggers
	void OnTriggerEnter(Collider collider)
	{
		if (collider.tag == targetTriggerTag)
		{
			OnPickup(collider);

			if (pickupClip != null)
			{
				AudioSource.PlayClipAtPoint(pickupClip, transform.position);
			}

			Destroy(gameObject);
		}
	}
}
