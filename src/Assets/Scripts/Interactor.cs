using UnityEngine;
using UnityEngine.UI;

public class Interactor : MonoBehaviour
{
	public bool canInteract = true;	// Flag to prevent interaction
	public KeyCode interactKey = KeyCode.E;
	public float range = 3;
	public Transform view = null;	// Where we look from, our own transform when none is set
	public Text promptText = null;	// Shows the prompt of the interaction in view

	void Update()
	{
		Interaction interaction = null;

		if (canInteract)
		{
			Transform origin = view != null ? view : transform;
			RaycastHit hit;

			if (Physics.Raycast(origin.position, origin.forward, out hit, range, ~0))
			{
				interaction = hit.collider.GetComponent<Interaction>();
			}
		}

		if (promptText != null)
		{
			promptText.text = interaction != null ? interaction.Prompt : string.Empty;
		}

		if (interaction != null && Input.GetKeyDown(interactKey))
		{
			interaction.Interact(this);
		}
	}
}
