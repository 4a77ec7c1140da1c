/*
 * Passes item to ItemManager.Pickup, which ignores it while another item is held.
 */
using UnityEngine;

public class PickUpItemInteraction : Interaction
{
	public Item item;

	public override string Prompt
	{
		get { return "Pick up " + item.itemName; }
	}

	protected override void OnInteract(Interactor interactor)
	{
		ItemManager.Instance.Pickup(item);
	}
}
