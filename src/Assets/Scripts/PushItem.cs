/*
 * Pushes item by thrust via ItemManager.PushItem, which ignores requests while an item is held.
 */
using UnityEngine;

public class PushItem : Interaction
{
	public Item item;
	public float thrust = 0;

	public override string Prompt
	{
		get { return "Push " + item.itemName; }
	}

	protected override void OnInteract(Interactor interactor)
	{
		ItemManager.Instance.PushItem(item, thrust);
	}
}
