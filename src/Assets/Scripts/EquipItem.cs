/*
 * Hands a pick-up to ItemManager.EquipItem, which activates the player's attack and weapon objects
 * and destroys objectTarget.
 */
using UnityEngine;

public class EquipItem : Interaction
{
	public Item item;
	public EquipItem()
	{

	}
	public override string Prompt
	{
		get { return "Pick up " + item.itemName; }

	}
	public GameObject objectTarget;
	public GameObject playerWeapon;
	public GameObject playerTarget;

	protected override void OnInteract(Interactor interactor)
	{
		ItemManager.Instance.EquipItem(item, playerTarget, objectTarget, playerWeapon);
	}
}
