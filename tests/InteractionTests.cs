/*
 * Tests the interactions a player can use: pushing, talking, picking up, exploding, opening and
 * unlocking doors, equipping, and camera-based carrying. Most tests rig a player and place an item
 * with one Interaction in view through InView. They run a frame so the Interactor's ray finds the
 * item and sets the prompt, then press E. Afterwards they check the prompt, the item's velocity or
 * parent, or the player's lock flags. Interactor.Update shows the prompt of whatever its ray hits
 * within range and calls Interact on the key-down frame.
 */
using UnityEngine;
using Xunit;

public class InteractionTests : SceneTest
{
	// An item at eye height, two metres ahead of the player
	static T InView<T>(string name) where T : Interaction
	{
		Item item = Level.Item(name, new Vector3(0, 1.6f, 2));
		return item.gameObject.AddComponent<T>();
	}

	[Fact]
	public void ShowsThePromptInViewAndInteractsOnTheKey()
	{
		Player player = Rig();
		PushItem push = InView<PushItem>("Crate");
		push.item = push.GetComponent<Item>();
		push.thrust = 100;
		Frames(1);
		Assert.Equal("Push Crate", player.Interactor.promptText.text);
		Press(KeyCode.E);
		// The push goes along the player's view, +z; thrust 100 gives a speed of 2 here, as it
		// does for the door below.
		Assert.Equal(new Vector3(0, 0, 2), push.item.rigidbody.velocity);
	}

	[Fact]
	public void NothingHappensOutOfViewOrWhileItCannotInteract()
	{
		Player player = Rig();
		PushItem push = InView<PushItem>("Crate");
		push.item = push.GetComponent<Item>();
		push.thrust = 100;
		// With canInteract off the Interactor casts no ray, so the prompt is empty even though the
		// crate is in view.
		player.Interactor.canInteract = false;
		Press(KeyCode.E);
		Assert.Equal("", player.Interactor.promptText.text);
		player.Interactor.canInteract = true;
		// Five metres ahead is beyond the range of 3 that the Interactor field starts with, so the
		// ray misses.
		push.transform.position = new Vector3(0, 1.6f, 5);
		Press(KeyCode.E);
		Assert.Equal("", player.Interactor.promptText.text);
		Assert.Equal(Vector3.zero, push.item.rigidbody.velocity);
	}

	[Fact]
	public void TalksThroughEachLineThenSetsTheObjective()
	{
		DialogueInteraction guide;
		Item crate;
		Player player = Level.Build(out guide, out crate);
		Frames(1);
		Assert.Equal("Talk to Guide", player.Interactor.promptText.text);
		// The first press opens the talk and locks both interaction and movement.
		Press(KeyCode.E);
		Assert.False(player.Interactor.canInteract);
		Assert.False(player.CanControl);
		// These three presses finish the first line, advance, and finish the second; the objective
		// stays empty until the talk closes.
		for (int i = 0; i < 3; i++) Press(KeyCode.E);
		Assert.Equal(guide.dialogueLines[1], DialogueBox.Instance.dialogueText.text);
		Assert.Equal("", Object.FindObjectOfType<Objective>().text.text);
		Press(KeyCode.E);
		Assert.True(player.Interactor.canInteract);
		Assert.True(player.CanControl);
		Assert.Equal("Pick up the crate", Object.FindObjectOfType<Objective>().text.text);
		Assert.True(guide.enableTarget.activeSelf);
	}

	[Fact]
	public void PicksUpOneItemAndDropsIt()
	{
		Player player = Rig();
		PickUpItemInteraction pick = InView<PickUpItemInteraction>("Crate");
		Item crate = pick.item = pick.GetComponent<Item>();
		Item other = Level.Item("Other", new Vector3(3, 0, 0));
		other.gameObject.AddComponent<PickUpItemInteraction>().item = other;
		Frames(1);
		Assert.Equal("Pick up Crate", player.Interactor.promptText.text);
		Press(KeyCode.E);
		// The crate is parented to the ItemManager's hand, snapped onto it, made kinematic and
		// marked as picked up.
		Assert.Same(ItemManager.Instance.hand, crate.transform.parent);
		Assert.Equal(ItemManager.Instance.hand.position, crate.transform.position);
		Assert.True(crate.rigidbody.isKinematic && crate.isPickedUp);
		Assert.False(player.Interactor.canInteract);
		// Interact is called directly, without the ray; while a crate is held, the second item is
		// not picked up.
		other.GetComponent<PickUpItemInteraction>().Interact(player.Interactor);
		Assert.False(other.isPickedUp);

		// Q drops the crate: it is unparented, physics takes over again, and interaction is
		// allowed once more.
		Press(KeyCode.Q);
		Assert.Null(crate.transform.parent);
		Assert.False(crate.rigidbody.isKinematic || crate.isPickedUp);
		Assert.True(player.Interactor.canInteract);
	}

	[Fact]
	public void ExplodePushesAlongTheItemManagersForward()
	{
		Player player = Rig();
		// Turning the body to 90 degrees faces it toward +x, where the barrel stands two metres
		// away at eye height.
		player.Actor.Motor.SetRotation(90);
		Item barrel = Level.Item("Barrel", new Vector3(2, 1.6f, 0));
		ExplodeInteraction explode = barrel.gameObject.AddComponent<ExplodeInteraction>();
		explode.item = barrel;
		explode.thrust = 50;
		Frames(1);
		Assert.Equal("Pick up Barrel", player.Interactor.promptText.text);
		Press(KeyCode.E);
		// The velocity follows the ItemManager's forward, which points to +x after the turn.
		Assert.Equal(new Vector3(1, 0, 0), barrel.rigidbody.velocity);
	}

	[Fact]
	public void OpenDoorPushesItsDoorOnce()
	{
		Player player = Rig();
		OpenDoor open = InView<OpenDoor>("Door");
		open.item = open.GetComponent<Item>();
		open.thrust = 100;
		Frames(1);
		Assert.Equal("Open Door", player.Interactor.promptText.text);
		Press(KeyCode.E);
		Assert.Equal(new Vector3(0, 0, 2), open.item.rigidbody.velocity);
		// OpenDoor removes itself after the push, so the door opens only once.
		Assert.Null(open.item.GetComponent<OpenDoor>());
	}

	[Fact]
	public void LockedDoorsWaitForTheirLock()
	{
		Rig();
		LockedDoor locked = InView<LockedDoor>("Door");
		locked.item = locked.GetComponent<Item>();
		locked.doorLock = Level.Make("Lock", null, new Vector3(10, 0, 0));
		Press(KeyCode.E);
		// The lock object still exists, so the press does nothing.
		Assert.Equal(Vector3.zero, locked.item.rigidbody.velocity);
		Object.Destroy(locked.doorLock);
		// Object.Destroy takes effect at the end of a frame, so one frame runs before the next
		// try.
		Frames(1);
		Press(KeyCode.E);
		Assert.Equal(new Vector3(0, 0, 1), locked.item.rigidbody.velocity);
		Assert.Null(locked.item.GetComponent<LockedDoor>());

		// The unlocked door is moved aside so the ray can reach the gate next.
		locked.transform.position = new Vector3(10, 0, 0);
		MonsterLockedDoor gate = InView<MonsterLockedDoor>("Gate");
		gate.doorLock = Level.Make("Monster", null, new Vector3(10, 0, 0));
		Press(KeyCode.E);
		Assert.NotNull(gate.gameObject);
		Object.Destroy(gate.doorLock);
		Frames(1);
		Press(KeyCode.E);
		// Once its lock is gone, a MonsterLockedDoor destroys its whole object instead of pushing
		// it.
		Assert.True(gate.gameObject == null);
	}

	[Fact]
	public void EquipActivatesTheAttackAndWeapon()
	{
		Player player = Rig();
		EquipItem equip = InView<EquipItem>("Pistol");
		equip.item = equip.GetComponent<Item>();
		equip.objectTarget = equip.gameObject;
		equip.playerWeapon = Level.Make("Gun", player.playerCamera.transform, Vector3.zero);
		equip.playerTarget = Level.Make("Attack", player.transform, Vector3.zero);
		equip.playerWeapon.SetActive(false);
		equip.playerTarget.SetActive(false);
		Frames(1);
		Assert.Equal("Pick up Pistol", player.Interactor.promptText.text);
		Press(KeyCode.E);
		// Equipping turns on the player's weapon and attack objects and destroys the item in the
		// world.
		Assert.True(equip.playerWeapon.activeSelf && equip.playerTarget.activeSelf);
		Assert.True(equip.objectTarget == null);
	}

	[Fact]
	public void PickUpStopsAndLocksThePlayer()
	{
		Player player = Rig();
		PickUpInteraction pick = InView<PickUpInteraction>("Stone");
		pick.objectName = "Stone";
		// W stays held through every frame, the E frame included, so the zero target velocity
		// shows that the pickup stops a moving player.
		Input.SetKey(KeyCode.W, true);
		Frames(3);
		Assert.Equal("Pick up Stone", player.Interactor.promptText.text);
		Input.SetKey(KeyCode.E, true);
		Frames(1);
		Assert.False(player.Interactor.canInteract || player.CanControl);
		Assert.Equal(Vector3.zero, player.Actor.Motor.TargetVelocity);
	}

	[Fact]
	public void OldSchoolCarriesAPickupableInFrontOfTheCamera()
	{
		GameObject eye = Level.Make("Eye", null, new Vector3(0, 1, 0));
		PickUpOldSchool hands = eye.AddComponent<PickUpOldSchool>();
		// PickUpOldSchool works from the camera given in setCamera, here an eye at height 1
		// looking down +z.
		hands.setCamera = eye.AddComponent<Camera>();
		Transform ball = Level.Box<pickupable>("Ball", new Vector3(0, 1, 6), new Vector3(1, 1, 1)).transform;
		hands.setridgidbody = ball.gameObject.AddComponent<Rigidbody>();
		hands.setridgidbody.useGravity = false;
		GameObject wall = Level.Box<BoxCollider>("Wall", new Vector3(0, 1, 4), new Vector3(1, 1, 1)).gameObject;
		// The wall at z=4 blocks the view of the ball, so the first press leaves the ball free.
		Press(KeyCode.E);
		Assert.False(hands.setridgidbody.isKinematic);
		Object.Destroy(wall);
		Frames(1);
		Press(KeyCode.E);
		Assert.True(hands.setridgidbody.isKinematic);
		Frames(100);
		// While carried, the ball settles about three metres in front of the eye, at z=3.
		Assert.InRange((ball.position - new Vector3(0, 1, 3)).magnitude, 0, 0.01f);
		Press(KeyCode.E);
		Assert.False(hands.setridgidbody.isKinematic);
		ball.position = new Vector3(0, 1, 6);
		// After the drop, the ball stays where it is put, since its gravity is off.
		Frames(5);
		Assert.Equal(new Vector3(0, 1, 6), ball.position);

		// Another pickupable's own body is the one made kinematic
		Rigidbody crate = Level.Box<pickupable>("Crate", new Vector3(0, 1, 4), new Vector3(1, 1, 1)).gameObject.AddComponent<Rigidbody>();
		crate.useGravity = false;
		Rigidbody ballBody = hands.setridgidbody;
		// The crate at z=4 is now the first pickupable in view, and the press takes the crate's
		// own body.
		Press(KeyCode.E);
		Assert.True(crate.isKinematic);
		Assert.False(ballBody.isKinematic);
	}
}
