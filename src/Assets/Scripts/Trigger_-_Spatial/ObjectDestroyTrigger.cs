using UnityEngine;

public class ObjectDestroyTrigger : MonoBehaviour
{
	public GameObject[] objects;	// Objects to affect (init manually)

	void Update()
	{
		// Check that each object is destroyed
		for (int i = 0; i < objects.Length; i++)
		{
			// An object exists, keep waiting
			if (objects[i] != null)
			{
				return;
			}
		}

		// All destroyed, do trigger stuff
		OnTrigger();

		// We shouldn't need to check anymore, disable OnTrigger from being called more than once
		enabled = false;
	}

	protected virtual void OnTrigger()
	{
		Debug.Log("All objects have been destroyed! Let's do something!");
	}
}
