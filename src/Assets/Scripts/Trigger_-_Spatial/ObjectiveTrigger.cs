/*
 * Shows the objective text through the first Objective found in the scene; an empty or null
 * objective changes nothing.
 */
using UnityEngine;

public class ObjectiveTrigger : SpatialTrigger
{
	public string objective;	// The string to add as objective

	protected override void OnTrigger(Collider collider)
	{
		if (!string.IsNullOrEmpty(objective))
		{
			Objective objectiveUI = FindObjectOfType<Objective>();
			objectiveUI.AddObjective(objective);
		}
	}
}
