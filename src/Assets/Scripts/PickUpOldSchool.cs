/*
 * Pressing E toggles between grabbing and dropping. Grabbing raycasts from the screen centre
 * through setCamera and takes any hit object that has a pickupable component. The object's
 * rigidbody is made kinematic so physics doesn't fight the carry. Each frame the carried object
 * then eases toward a point distance units in front of the camera.
 */
using UnityEngine;

public class PickUpOldSchool : MonoBehaviour {
	bool carrying;
	GameObject carriedObject;
	public Rigidbody setridgidbody;
	public GameObject target;
	public Camera setCamera;
	public float distance = 3;
	public float smooth = 4;
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Only one branch runs per frame, so the E press that picks an object up cannot also drop
		// it.
		if(carrying){
			carry(carriedObject);
			checkDrop();
		}
		else{
			pickup();
		}
	}

	void carry(GameObject o)
	{
		// Lerping by deltaTime × smooth moves the object a fraction of the remaining gap each
		// frame, about 0.067 at 60 fps with smooth 4, so it slows as it nears the target.
		o.transform.position = Vector3.Lerp(o.transform.position, setCamera.transform.position + setCamera.transform.forward * distance, Time.deltaTime *smooth);
	}

	void pickup()
	{
		if(Input.GetKeyDown(KeyCode.E))
		{
			int x = Screen.width/2;
			int y = Screen.height/2;
			Ray ray = setCamera.ScreenPointToRay(new Vector3(x, y));
			RaycastHit hit;
			if(Physics.Raycast(ray,out hit))
			{
				pickupable p = hit.collider.GetComponent<pickupable>();
				if(p != null)
				{
					carrying = true;
					carriedObject = p.gameObject;
					setridgidbody = p.GetComponent<Rigidbody>();
					setridgidbody.isKinematic = true;
				}
			}
		}
	}	

	void checkDrop()
	{
		if(Input.GetKeyDown (KeyCode.E))
		{
			dropObject();
		}
	}

	void dropObject()
	{
		carrying = false;
		carriedObject = null;
		setridgidbody.isKinematic = false;
	}
}
