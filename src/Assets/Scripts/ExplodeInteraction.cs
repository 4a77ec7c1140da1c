/*
 * When interacted with, pushes item with force thrust through ItemManager.PushItem.
 */
using UnityEngine;

public class ExplodeInteraction : Interaction
{
	public Item item;
	public float thrust = 0;

	public override string Prompt
	{
		get { return "Pick up " + item.itemName; }
	}

	protected override void OnInteract(Interactor interactor)
	{
		ItemManager.Instance.PushItem(item, thrust);
	}
}
