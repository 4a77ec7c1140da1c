/*
 * Scene-wide singleton that holds at most one item at a time. Pickup parents an item to hand and
 * makes it kinematic, and Drop, also bound to dropKey, releases it. While an item is held the
 * player's interactor is blocked. PushItem, OpenDoor and EquipItem do nothing while an item is
 * held, and they leave currentItem null when they finish.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
	private static ItemManager instance = null;
	public static ItemManager Instance { get { return instance; } }

	private Item currentItem = null;
	public Transform hand = null;
	public KeyCode dropKey = KeyCode.None;
	public GameObject player;

	void Awake()
	{
		// The last ItemManager to wake becomes Instance.
		instance = this;
	}

	void Update()
	{
		if(currentItem != null && Input.GetKeyDown(dropKey))
		{
			Drop();
		}
	}

	public void Pickup(Item item)
	{
		if(currentItem != null) return;
		currentItem = item;
		currentItem.transform.parent = hand;
		currentItem.transform.localPosition = Vector3.zero;
		currentItem.transform.localRotation = Quaternion.identity;
		// Kinematic keeps physics from pulling the item out of the hand.
		currentItem.rigidbody.isKinematic = true;
		currentItem.isPickedUp = true;

		Player.Instance.Interactor.canInteract = false;
	}

	public void Drop()
	{
		if(currentItem == null) return;
		currentItem.transform.parent = null;
		currentItem.rigidbody.isKinematic = false;
		currentItem.isPickedUp = false;
		currentItem = null;

		Player.Instance.Interactor.canInteract = true;
	}

	public void PushItem(Item item, float thrust)
	{
		if(currentItem != null) return;
		currentItem = item;
		// The force runs along this manager's forward direction, not the item's.
		currentItem.rigidbody.AddForce(transform.forward * thrust);
		currentItem = null;
	}

	public void OpenDoor(Item item, float thrust)
	{
		if (currentItem != null) return;
		currentItem = item;
		currentItem.rigidbody.AddForce(transform.forward * thrust);
		currentItem = null;
	}

	//grab the player attack script and the weapon the player uses to attack
	public void EquipItem(Item item, GameObject playerAttack, GameObject objectTarget, GameObject playerWeapon)
	{
		if (currentItem != null) return;
		currentItem = item;
		playerAttack.SetActive(true);
		playerWeapon.SetActive(true);
		Destroy(objectTarget);
		currentItem = null;

	}
}
