/*
 * Tests attacking, health, pickups and move triggers on a rigged player or a hero object. Armed
 * adds a PlayerAttacker whose Attack sits on the player's camera, so shots go where the player
 * looks. Each test builds a scene, runs frames or holds keys, then reads ammo, health, positions
 * or whether an object was destroyed.
 */
using UnityEngine;
using Xunit;

public class HealthTests : SceneTest
{
	static PlayerAttacker Armed(Player player, int ammo)
	{
		PlayerAttacker attacker = player.gameObject.AddComponent<PlayerAttacker>();
		attacker.attack = Level.Make("Gun", player.playerCamera.transform, Vector3.zero).AddComponent<Attack>();
		attacker.attack.ammo = ammo;
		attacker.attack.damage = 40;
		attacker.attackKey = KeyCode.Mouse0;
		return attacker;
	}

	[Fact]
	public void FiresWhileTheKeyIsHeldUntilTheAmmoIsGone()
	{
		PlayerAttacker attacker = Armed(Rig(), 2);
		Health target = Level.Box<Health>("Target", new Vector3(0, 1.6f, 5), new Vector3(1, 1, 1));
		Hold(KeyCode.Mouse0, 3);
		Assert.Equal(0, attacker.attack.ammo);
		// Ammo 2 allows only two shots of 40, so the third held frame fires nothing and the target
		// ends at 20.
		Assert.Equal(20, target.health);
	}

	[Fact]
	public void FiresOnKeyDownOnlyAndNotWithoutControl()
	{
		Player player = Rig();
		PlayerAttacker attacker = Armed(player, 5);
		attacker.attackOnKeyDownOnly = true;
		Hold(KeyCode.Mouse0, 3);
		// With key-down only, three held frames fire a single shot, 5 to 4; once the player has no
		// control, holding the key fires nothing more.
		Assert.Equal(4, attacker.attack.ammo);
		player.CanControl = false;
		Hold(KeyCode.Mouse0, 3);
		Assert.Equal(4, attacker.attack.ammo);
	}

	[Fact]
	public void HealsUpToItsMaximumAndRespawnsAtTheCheckpoint()
	{
		Health health = Hero().GetComponent<Health>();
		health.Damage(30);
		Assert.Equal(70, health.health);
		health.Heal(50);
		// Healing 50 from 70 would give 120, but health stops at maxHealth.
		Assert.Equal(health.maxHealth, health.health);

		Transform checkpoint = Trigger<RespawnCheckpointTrigger>("Checkpoint", new Vector3(10, 0, 0)).transform;
		checkpoint.rotation = Quaternion.Euler(0, 90, 0);
		// One frame inside the checkpoint registers it. Damage beyond the remaining health then
		// respawns the hero there, at the checkpoint's 90-degree yaw and with full health.
		health.transform.position = checkpoint.position;
		Frames(1);
		health.transform.position = Vector3.zero;
		health.Damage(150);
		Frames(1);
		Assert.Equal(checkpoint.position, health.transform.position);
		Assert.Equal(90, health.transform.eulerAngles.y, 3);
		Assert.Equal(health.maxHealth, health.health);
	}

	[Fact]
	public void DiesWithoutACheckpoint()
	{
		Health health = Hero().GetComponent<Health>();
		health.Damage(100);
		Frames(1);
		// With no checkpoint, lethal damage destroys the object, so Unity's overloaded equality
		// reports the destroyed component as null.
		Assert.True(health == null);
	}

	[Fact]
	public void PickupsGiveTheirTypeToThePlayerOnly()
	{
		GameObject hero = Hero();
		hero.GetComponent<Health>().health = 50;
		Keyring keyring = hero.AddComponent<Keyring>();
		Attack primary = Level.Make("Primary", hero.transform, Vector3.zero).AddComponent<Attack>();
		Attack secondary = Level.Make("Secondary", hero.transform, Vector3.zero).AddComponent<Attack>();
		secondary.type = AttackType.Secondary;
		HealthPickup heal = Trigger<HealthPickup>("Heal", Vector3.zero);
		heal.healAmount = 20;
		heal.pickupClip = new AudioClip();
		heal.pickupClip.name = "gulp";
		AmmoPickup ammo = Trigger<AmmoPickup>("Ammo", Vector3.zero);
		ammo.type = AttackType.Secondary;
		ammo.ammoCount = 5;
		Trigger<KeyPickup>("Key", Vector3.zero).type = KeyType.Red;
		HealthPickup elsewhere = Trigger<HealthPickup>("Elsewhere", new Vector3(5, 0, 0));
		Level.Box<Health>("Rock", new Vector3(5, 0, 0), new Vector3(1, 1, 1)).health = 50;

		// All three pickups overlap the hero at the origin and act in one frame. Health goes from
		// 50 to 70, five ammo go to the secondary attack only, the red key goes onto the keyring,
		// and one gulp is printed.
		Assert.Equal("gulp\n", Heard(delegate { Frames(1); }));
		Assert.Equal(70, hero.GetComponent<Health>().health);
		Assert.Equal(0, primary.ammo);
		Assert.Equal(5, secondary.ammo);
		Assert.Equal(new KeyType[] { KeyType.Red }, keyring.keys);
		Assert.True(heal == null && ammo == null);
		// The pickup at x=5 only touches the Rock, which has Health but is not the player, so it
		// stays.
		Assert.False(elsewhere == null);
	}

	[Fact]
	public void TriggersStartMovesThatStopAtTheirPosition()
	{
		MoveToPosition platform = Level.Make("Platform", null, Vector3.zero).AddComponent<MoveToPosition>();
		platform.position = new Vector3(0, 4, 0);
		platform.speed = 2;
		Trigger<MoveTrigger>("Switch", new Vector3(5, 0, 0)).moves = new MoveToPosition[] { platform };
		GameObject hero = Hero();
		// The switch is at x=5, so the platform stays at rest until the hero steps onto it.
		Frames(5);
		Assert.Equal(Vector3.zero, platform.transform.position);
		hero.transform.position = new Vector3(5, 0, 0);
		Frames(50);
		// At speed 2 toward y=4 the platform is halfway after 50 frames, and later it sits exactly
		// on its target position.
		Assert.Equal(2, platform.transform.position.y, 3);
		Frames(100);
		Assert.Equal(platform.position, platform.transform.position);
		platform.transform.position = Vector3.zero;
		// Moved back by hand after arriving, the platform stays put, so a finished move does not
		// restart by itself.
		Frames(5);
		Assert.Equal(Vector3.zero, platform.transform.position);
	}

	[Fact]
	public void FullHealthTriggerMovesOnceWhenHealthIsFull()
	{
		Health health = Hero().GetComponent<Health>();
		health.health = 50;
		MoveToPosition door = Level.Make("Door", null, Vector3.zero).AddComponent<MoveToPosition>();
		door.position = new Vector3(0, 1, 0);
		FullHealthMoveTrigger trigger = Level.Make("Full", null, Vector3.zero).AddComponent<FullHealthMoveTrigger>();
		trigger.health = health;
		trigger.moves = new MoveToPosition[] { door };
		Frames(5);
		Assert.True(trigger.enabled);
		Assert.Equal(Vector3.zero, door.transform.position);
		health.Heal(50);
		// At health 50 the trigger waits; healing to full moves the door and disables the trigger.
		Frames(60);
		Assert.False(trigger.enabled);
		Assert.Equal(door.position, door.transform.position);
	}
}
