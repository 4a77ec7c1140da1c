/*
 * On contact with an object tagged Player, activates enableTarget and then destroys this trigger,
 * so it fires only once.
 */
using UnityEngine;

public class EnableObjectTrigger : MonoBehaviour
{
	public GameObject enableTarget;	// Object to activate

	void OnTriggerEnter(Collider collider)
	{
		if (collider.CompareTag("Player"))
		{
			enableTarget.SetActive(true);
			Destroy(gameObject);
		}
	}
}
