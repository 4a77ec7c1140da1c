/*
 * Refuses to open until doorLock has been destroyed, then pushes item open and removes itself so
 * it fires once.
 */
using UnityEngine;

public class LockedDoor : Interaction
{
	public Item item;
	public GameObject doorLock;
	private Rigidbody myRigidbody;
	public float thrust = 50;
	public override string Prompt
	{
		get { return "Door is locked "; }
	}
	protected override void OnInteract(Interactor interactor)
	{
		if (doorLock == null)
		{
			ItemManager.Instance.OpenDoor(item, thrust);
			Destroy(this);
		}
	}
}
