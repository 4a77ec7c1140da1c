/*
 * Keeps a list of collected key types; adding one twice stores it twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class Keyring : MonoBehaviour
{
	public List<KeyType> keys = new List<KeyType>();

	public void AddKey(KeyType type)
	{
		keys.Add(type);
	}
}
