/*
 * Checks puzzle pieces driven by triggers and destruction: objective text, activating and
 * deactivating objects, contact effects, destruction chains, a destroy timer and the lose screen.
 * Each test builds objects with Level and the SceneTest helpers, then moves a Player-tagged hero
 * into one-metre trigger boxes or destroys objects, steps frames and inspects the results.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PuzzleTests : SceneTest
{
	[Fact]
	public void ObjectivesAreSetByTriggersAndDestructionAndCleared()
	{
		Level.Canvas();
		Objective objective = Object.FindObjectOfType<Objective>();
		Trigger<ObjectiveTrigger>("Sign", new Vector3(5, 0, 0)).objective = "Find the key";
		AddObjectiveOnDestroy boss = Level.Make("Boss", null, Vector3.zero).AddComponent<AddObjectiveOnDestroy>();
		boss.objective = "Leave";
		GameObject hero = Hero();
		Frames(1);
		Assert.Equal("", objective.text.text);
		hero.transform.position = new Vector3(5, 0, 0);
		Frames(1);
		Assert.Equal("Find the key", objective.text.text);
		Object.Destroy(boss.gameObject);
		Frames(1);
		Assert.Equal("Leave", objective.text.text);
		// ClearObjective empties the text at once, without stepping a frame.
		objective.ClearObjective();
		Assert.Equal("", objective.text.text);
	}

	[Fact]
	public void SpatialTriggersReactToTheirTagOnce()
	{
		GameObject lamp = Level.Make("Lamp", null, Vector3.zero);
		lamp.SetActive(false);
		ActivateGameObjectTrigger on = Trigger<ActivateGameObjectTrigger>("On", new Vector3(5, 0, 0));
		on.obj = lamp;
		on.activate = true;
		on.deactivateOnTrigger = true;
		// An untagged rock already sits in the On trigger, and the lamp staying off shows that
		// only the Player tag fires it.
		Level.Box<BoxCollider>("Rock", new Vector3(5, 0, 0), new Vector3(1, 1, 1));
		GameObject hero = Hero();
		Frames(1);
		Assert.False(lamp.activeSelf);

		hero.transform.position = new Vector3(5, 0, 0);
		Frames(1);
		Assert.True(lamp.activeSelf);
		// deactivateOnTrigger disables the trigger's collider after firing, which is why
		// re-entering On below leaves the lamp off.
		Assert.False(on.GetComponent<Collider>().enabled);
		// Left at its defaults, Off turns the lamp off and keeps its collider enabled.
		ActivateGameObjectTrigger off = Trigger<ActivateGameObjectTrigger>("Off", Vector3.zero);
		off.obj = lamp;
		hero.transform.position = Vector3.zero;
		Frames(1);
		Assert.False(lamp.activeSelf);
		hero.transform.position = new Vector3(5, 0, 0);
		Frames(1);
		Assert.False(lamp.activeSelf);
		Assert.True(off.GetComponent<Collider>().enabled);
	}

	[Fact]
	public void ContactTriggersEnableDestroyAndLight()
	{
		GameObject door = Level.Make("Door", null, Vector3.zero);
		door.SetActive(false);
		EnableObjectTrigger enable = Trigger<EnableObjectTrigger>("Enable", Vector3.zero);
		enable.enableTarget = door;
		DestroyOnContact coin = Trigger<DestroyOnContact>("Coin", Vector3.zero);
		BillieJean tile = Trigger<BillieJean>("Tile", Vector3.zero);
		tile.floorRenderer = Level.Make("Floor", null, Vector3.zero).AddComponent<Renderer>();
		tile.litMaterial = new Material();
		// The hero at the origin overlaps all three triggers at once.
		Hero();
		Frames(1);
		Assert.True(door.activeSelf);
		// Unity's overloaded == reports destroyed components as null.
		Assert.True(enable == null && coin == null);
		Assert.Same(tile.litMaterial, tile.floorRenderer.material);
		Assert.False(tile.GetComponent<Collider>().enabled);
	}

	[Fact]
	public void DestructionTriggersChainsTimersAndLoses()
	{
		Text loseText = Level.Text("LoseText", null, 100);
		Lose lose = Level.Make("Hero", null, Vector3.zero).AddComponent<Lose>();
		lose.loseText = loseText;
		GameObject a = Level.Make("A", null, Vector3.zero);
		GameObject b = Level.Make("B", null, Vector3.zero);
		GameObject c = Level.Make("C", null, Vector3.zero);
		a.AddComponent<DestroyOnDestroy>().destroyTarget = c;
		ObjectDestroyTrigger all = Level.Make("All", null, Vector3.zero).AddComponent<ObjectDestroyTrigger>();
		all.objects = new GameObject[] { a, b };
		Frames(1);
		Assert.False(loseText.gameObject.activeSelf);

		Object.Destroy(a);
		Frames(1);
		// Destroying a also destroyed c through its DestroyOnDestroy.
		Assert.True(a == null && c == null);
		b.AddComponent<DestroyTimer>().destroyTime = 0.09f;
		// The asserts place the 0.09 second timer between the fourth and sixth frame, and the
		// trigger disables itself only once both listed objects are gone.
		Frames(4);
		Assert.False(b == null);
		Assert.True(all.enabled);
		Frames(2);
		Assert.True(b == null);
		Assert.False(all.enabled);

		Object.Destroy(lose.gameObject);
		Frames(1);
		Assert.True(loseText.gameObject.activeSelf);
		Assert.Equal(0, Time.timeScale);
	}
}
