using UnityEngine;

public class BillieJean : MonoBehaviour
{
	public Renderer floorRenderer;	// Renderer to affect
	public Material litMaterial;	// Material to light the floor with

	// Use this for initialization
	void Start ()
	{
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if (collider.tag == "Player")
		{
			floorRenderer.material = litMaterial;
			GetComponent<Collider>().enabled = false;	// Deactivate collider
		}
	}
}
