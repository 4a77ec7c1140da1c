/*
 * Pushes item by thrust, then removes only this component so it opens once.
 */
using UnityEngine;

public class OpenDoor : Interaction
{
	public Item item;
	public float thrust = 0;

	public override string Prompt
	{
		get { return "Open " + item.itemName; }
	}

	protected override void OnInteract(Interactor interactor)
	{
		ItemManager.Instance.OpenDoor(item, thrust);
		Destroy(this);
	}
}
