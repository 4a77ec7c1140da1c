/*
 * Destroys destroyTarget whenever this object is itself destroyed.
 */
using UnityEngine;

public class DestroyOnDestroy : MonoBehaviour
{
	public GameObject destroyTarget;

	void OnDestroy()
	{
		Destroy(destroyTarget);
	}
}
