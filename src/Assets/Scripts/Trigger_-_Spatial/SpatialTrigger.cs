using UnityEngine;

[RequireComponent(typeof(Collider))]
public abstract class SpatialTrigger : MonoBehaviour
{
	// General purpose OnTriggerEnter script. Children expected to override the OnTrigger function with specific behavior.
	public bool deactivateOnTrigger; // Triggers should only happen once
	public string triggerTag = "Player";	// The tag of objects able to trigger this script

	void OnTriggerEnter(Collider collider)
	{
		if (collider.tag == triggerTag)
		{
			OnTrigger(collider);
			if (deactivateOnTrigger)
			{
				GetComponent<Collider>().enabled = false;	// Deactivate collider
			}
		}
	}

	protected virtual void OnTrigger(Collider collider)
	{
		Debug.Log(collider.name + " has entered this spatial trigger! Let's do something!");
	}
}
