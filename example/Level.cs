/*
 * Assembles the example scene in code: a floor, a canvas with objective and dialogue texts, a
 * player rig, a guide who talks and a crate with a pick-up interaction. Make creates each object
 * under an optional parent. The other builders add components and fill in the fields a scene file
 * would hold. Build calls them in order and returns the player, guide and crate. The player rig
 * and the canvas are built inactive and switched on once they are wired.
 */
using UnityEngine;
using UnityEngine.UI;

// Builds in code what a Unity scene would hold: objects, components, their fields and parents.
public static class Level
{
	public static GameObject Make(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		// Setting the parent before the local position makes that position relative to the parent;
		// with a null parent the object sits at the root, and the position is its world position.
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	// A box floor whose top is at the given height
	public static BoxCollider Floor(Vector3 top, Vector3 size)
	{
		BoxCollider floor = Make("Floor", null, top).AddComponent<BoxCollider>();
		// Moving the collider's centre down by half its height puts its top face at the object's
		// position: for a size y of 1 at the origin, the box spans y -1 to 0.
		floor.center = new Vector3(0, -size.y / 2, 0);
		floor.size = size;
		return floor;
	}

	public static Text Text(string name, Transform parent, float width)
	{
		Text text = Make(name, parent, Vector3.zero).AddComponent<Text>();
		text.rectTransform.offsetMax = new Vector2(width, 30);
		return text;
	}

	// The player rig, built inactive and then woken as a scene would be
	public static Player Player(Vector3 position)
	{
		GameObject root = Make("Player", null, position);
		root.tag = "Player";
		// Deactivating the root before adding components holds back their Awake and OnEnable until
		// the rig is wired and switched on again at the end, so those calls see the fields set
		// here.
		root.SetActive(false);
		Player player = root.AddComponent<Player>();
		root.GetComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);

		GroundState ground = Make("Ground", root.transform, Vector3.zero).AddComponent<GroundState>();
		JumpState jump = Make("Jump", root.transform, Vector3.zero).AddComponent<JumpState>();
		ground.jumpState = jump;
		jump.groundState = ground;
		player.startingState = ground;

		Transform head = Make("Head", root.transform, new Vector3(0, 1.6f, 0)).transform;
		root.GetComponent<Motor>().head = head;
		GameObject eye = Make("Camera", head, Vector3.zero);
		PlayerCamera playerCamera = eye.AddComponent<PlayerCamera>();
		playerCamera.camera = eye.AddComponent<Camera>();
		playerCamera.player = player;
		playerCamera.startingState = Make("FirstPerson", eye.transform, Vector3.zero).AddComponent<FirstPersonState>();
		player.playerCamera = playerCamera;

		ItemManager items = root.AddComponent<ItemManager>();
		items.hand = Make("Hand", eye.transform, new Vector3(0.4f, -0.3f, 0.8f)).transform;
		items.dropKey = KeyCode.Q;
		items.player = root;
		root.GetComponent<Interactor>().view = eye.transform;

		root.SetActive(true);
		return player;
	}

	// The dialogue box and the objective, on a canvas
	public static DialogueBox Canvas()
	{
		GameObject canvas = Make("Canvas", null, Vector3.zero);
		canvas.SetActive(false);
		Objective objective = canvas.AddComponent<Objective>();
		objective.text = Text("Objective", canvas.transform, 400);
		DialogueBox box = Make("DialogueBox", canvas.transform, Vector3.zero).AddComponent<DialogueBox>();
		box.actorText = Text("Speaker", box.transform, 200);
		box.dialogueText = Text("Dialogue", box.transform, 400);
		box.blipTimer = new Timer(0.1f);
		canvas.SetActive(true);
		return box;
	}

	public static T Box<T>(string name, Vector3 position, Vector3 size) where T : Component
	{
		GameObject go = Make(name, null, position);
		go.AddComponent<BoxCollider>().size = size;
		return go.AddComponent<T>();
	}

	// An item with a body that rests where it is put
	public static Item Item(string name, Vector3 position)
	{
		Item item = Box<Item>(name, position, new Vector3(1, 1, 1));
		item.itemName = name;
		item.rigidbody = item.gameObject.AddComponent<Rigidbody>();
		item.rigidbody.useGravity = false;
		return item;
	}

	// The example's level: a floor, the player, someone to talk to and a crate
	public static Player Build(out DialogueInteraction guide, out Item crate)
	{
		Floor(Vector3.zero, new Vector3(40, 1, 40));
		DialogueBox box = Canvas();
		Player player = Player(Vector3.zero);
		// The prompt text goes under the canvas, as a sibling of the dialogue box.
		player.Interactor.promptText = Text("Prompt", box.transform.parent, 200);

		// Centred at height 1 with a height of 2, the guide's box stands on the floor, spanning y
		// 0 to 2.
		guide = Box<DialogueInteraction>("Guide", new Vector3(0, 1, 3), new Vector3(1, 2, 1));
		guide.speakerName = "Guide";
		guide.dialogueLines = new string[] { "Welcome, traveller.", "Take the crate to my right." };
		guide.objective = "Pick up the crate";
		guide.enableTarget = Make("Gate", null, new Vector3(0, 0, 10));
		guide.enableTarget.SetActive(false);

		// At height 0.5 the crate's one-unit box rests on the floor's top at 0.
		crate = Item("Crate", new Vector3(2, 0.5f, 1.5f));
		crate.gameObject.AddComponent<PickUpItemInteraction>().item = crate;
		return player;
	}
}
