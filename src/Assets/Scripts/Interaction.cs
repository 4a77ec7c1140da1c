using UnityEngine;

public abstract class Interaction : MonoBehaviour
{
	// What the interactor shows while this is in view
	public abstract string Prompt { get; }

	// Called by the interactor that uses this
	public void Interact(Interactor interactor)
	{
		OnInteract(interactor);
	}

	protected abstract void OnInteract(Interactor interactor);
}
