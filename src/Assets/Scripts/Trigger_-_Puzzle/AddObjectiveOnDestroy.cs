using UnityEngine;

public class AddObjectiveOnDestroy : MonoBehaviour
{
	public string objective;	// The string to add as objective on destroy

	void OnDestroy()
	{
		if (!string.IsNullOrEmpty(objective))
		{
			// Only the first Objective found receives the text; with none in the scene nothing is
			// added.
			Objective objectiveUI = FindObjectOfType<Objective>();
			if (objectiveUI != null) objectiveUI.AddObjective(objective);
		}
	}
}
