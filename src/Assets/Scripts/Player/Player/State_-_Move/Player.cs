using UnityEngine;

[RequireComponent(typeof(Actor))]
[RequireComponent(typeof(Interactor))]
public class Player : MonoBehaviour
{
	// Player is essentially a manager for "State" behaviors and does some other house-keeping for when it needs to transition between such.
	// The actual state logic exists in the various scripts that are child of it.
	private static Player instance;
	public static Player Instance { get { return instance; } }

	Actor actor;
	public Actor Actor { get { return actor; } }

	public PlayerState startingState;	// The first state to enter
	PlayerState previousState;	// Previous player state

	PlayerState currentState;	// Current player state
	public PlayerState PreviousState { get { return previousState; } }
	public PlayerState CurrentState { get { return currentState; } }

	public PlayerCamera playerCamera;	// Camera manager

	bool canControl = true;	// Flag to prevent player input
	public bool CanControl { get { return canControl; } set { canControl = value; } }

	public event System.Action<PlayerState> StateChanged;	// State has been changed

	Interactor interactor;
	public Interactor Interactor { get { return interactor; } }

	void Awake()
	{
		instance = this;
		actor = GetComponent<Actor>();
		interactor = GetComponent<Interactor>();

		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;

		// Make sure that there is a state to start with
		if (startingState == null)	// No starting state assigned? We can take the first one
		{
			Debug.Log("No starting PlayerState defined in PlayerController " + name + "! Using first PlayerState found in children...");
			startingState = GetComponentInChildren<PlayerState>();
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
			Debug.LogError("PlayerController " + name + " cannot function without a starting PlayerState!");
		}
	}

	// --- UPDATE STATES  ---
	void Update()	// Update state change
	{
		// Process input only if we're in control
		if (canControl)
		{
			// Allow input from the current state
			ProcessInput();
		}

		currentState.UpdateState();
	}

	// Pass of process input to current state
	void ProcessInput()
	{
		currentState.ProcessInput();
	}
	// --- END: UPDATE STATES  ---

	// --- STATE TRANSITIONS ---
	// Set state to transition to
	public void TransitionToState(PlayerState state)
	{
		if (currentState != null)
		{
			// tell current state we're leaving them
			currentState.ExitState();
		}

		previousState = currentState;
		currentState = state;
		currentState.EnterState();

		// Send event
		if (StateChanged != null)
		{
			StateChanged(currentState);
		}
	}

	// Pass of animation events to current state
	public void ProcessAnimationEvent(string animationEvent)
	{
		currentState.ProcessAnimationEvent(animationEvent);
	}
	// -- END: STATE TRANSITIONS ---

	// --- HELPERS ---
	// Helper to access specific state components
	public T FindState<T>() where T : PlayerState
	{
		T state = transform.GetComponentInChildren<T>();

		if (state == null)
		{
			Debug.LogError("An instance of " + typeof(T).ToString() + " is needed and does not exist as a child of " + name + "!");
		}

		return state;
	}

	public void Spawn(Transform spawnPoint)
	{
		Spawn(spawnPoint.position, spawnPoint.rotation);
	}

	public void Spawn(Vector3 position, Quaternion rotation)
	{
		transform.position = position;
		transform.rotation = rotation;
	}
	// --- END: HELPERS	---
}
