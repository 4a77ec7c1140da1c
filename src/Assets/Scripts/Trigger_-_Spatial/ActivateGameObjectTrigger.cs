/*
 * On trigger, sets obj active or inactive according to the activate flag.
 */
using UnityEngine;

public class ActivateGameObjectTrigger : SpatialTrigger
{
	public GameObject obj;
	public bool activate;

	protected override void OnTrigger(Collider collider)
	{
		obj.SetActive(activate);
	}
}
