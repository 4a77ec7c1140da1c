using UnityEngine;

public class FullHealthTrigger : MonoBehaviour
{
	// General purpose "One time" trigger that executes when something has full health.
	public Health health;   // Health to check

	// Update is called once per frame
	void Update()
	{
		if (health.health >= health.maxHealth)   // Object is at full health
		{
			OnFullHealthTrigger();

			enabled = false; // Prevent multple triggers
		}
	}

	protected virtual void OnFullHealthTrigger()  // Object is at full health
	{
		Debug.Log(health.name + " is at full health! Let's do something!");
	}
}
