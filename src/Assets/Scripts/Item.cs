/*
 * Data ItemManager works on: a prompt name, the physics body and held state.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
	public string itemName = null;
	public Rigidbody rigidbody = null;
	public bool isPickedUp = false;
}
