using UnityEngine;

public abstract class PlayerState : MonoBehaviour
{
	protected Player player;

	// Events
	public event System.Action Entered;	// State has been entered.
	public event System.Action Exited;	// State has been exited.

	// Initialization, before Start
	protected virtual void Awake()
	{
		player = transform.root.GetComponentInChildren<Player>();
	}

	protected virtual void Start()
	{
		// Set to start state only when scene starts up
	}

	// Can call this from anywhere to transition this state
	public void TransitionOn()
	{
		player.TransitionToState(this);
	}

	// --- INTERNAL STATE ---
	// Transition into this state
	public void EnterState()
	{
		OnEnterState();

		// Send event
		if (Entered != null)
		{
			Entered();
		}
	}
	protected virtual void OnEnterState()
	{
		// Do any enter routines here
	}

	// State has updated
	public void UpdateState()
	{
		OnUpdateState();
	}
	protected virtual void OnUpdateState()
	{
		// State Enty logic goes here
	}

	// Transition out of thie state
	public void ExitState()
	{
		OnExitState();

		// Send event
		if (Exited != null)
		{
			Exited();
		}
	}
	protected virtual void OnExitState()
	{
		// Do any exit routines here
	}
	// --- END: INTERNAL STATE ---


	// --- PROCESS INPUT ---
	// Can pass input to this class to process
	public void ProcessInput()
	{
		OnProcessInput();
	}
	protected virtual void OnProcessInput()
	{
		// Process input here
	}

	// Process animation event (if needed)
	public virtual void ProcessAnimationEvent(string animationEvent)
	{
		// Process animation events
	}
}
