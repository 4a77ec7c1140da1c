using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
	// Player Camera is essentially a manager for POV "State" behaviors
	// and does some other house-keeping for when it needs to transition between such.
	// The actual state logic exists in the various scripts that are child of it.
	private static PlayerCamera instance;
	public static PlayerCamera Instance { get { return instance; } }

	public Camera camera;
	public Camera Camera { get { return camera; } }

	public Player player;

	public PlayerCameraState startingState;	// The first state to enter

	bool canControl = true;	// Flag to prevent player input
	public bool CanControl { get { return canControl; } set { canControl = value; } }

	PlayerCameraState currentState;	// Current player state

	void Awake()
	{
		instance = this;

		// Make sure that there is a state to start with
		if (startingState == null)	// No starting state assigned? We can take the first one
		{
			Debug.Log("No starting PlayerCameraState defined in PlayerController " + name + "! Using first PlayerCameraState found in children...");
			startingState = GetComponentInChildren<PlayerCameraState>();
		}

		currentState = startingState;
	}

	void Start()
	{
		if (currentState != null)
		{
			currentState.EnterState();
		}
		else
		{
			Debug.LogError("PlayerCamera " + name + " cannot function without a starting PlayerCameraState!");
		}
	}

	// --- UPDATE STATES  ---
	void Update()	// Update state 
	{
		if (canControl)	// We're cool to receive input
		{
			ProcessInput();
		}
	}

	void LateUpdate()	// Update again, but after all other updates should have completed.
	{
		currentState.UpdateState();
	}

	// Pass of process input to current state
	void ProcessInput()
	{
		currentState.ProcessInput();
	}
	// --- END: UPDATE STATES  ---

	// --- STATE TRANSITIONS ---
	public void TransitionToState(PlayerCameraState state)
	{
		if (currentState != null)
		{
			currentState.ExitState();
		}

		currentState = state;
		currentState.EnterState();
	}

	// Pass of animation events to current state
	public void ProcessAnimationEvent(string animationEvent)
	{
		currentState.ProcessAnimationEvent(animationEvent);
	}
	// -- END: STATE TRANSITIONS ---

	// --- HELPERS ---
	// Helper to access specific state components
	public T FindState<T>() where T : PlayerCameraState
	{
		T state = transform.GetComponentInChildren<T>();

		if (state == null)
		{
			Debug.LogError("An instance of " + typeof(T).ToString() + " is needed and does not exist as a child of " + name + "!");
		}

		return state;
	}
	// --- END: HELPERS	---
}
