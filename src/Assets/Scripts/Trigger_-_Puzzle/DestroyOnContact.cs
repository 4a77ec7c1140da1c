/*
 * Removes this object when anything tagged Player enters its trigger.
 */
using UnityEngine;

public class DestroyOnContact : MonoBehaviour
{
	void OnTriggerEnter(Collider collider)
	{
		if (collider.CompareTag("Player"))
		{
			Destroy(gameObject);
		}
	}
}
