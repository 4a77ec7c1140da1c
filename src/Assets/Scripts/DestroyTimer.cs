using UnityEngine;

public class DestroyTimer : MonoBehaviour {

	public float destroyTime;
	private float destroyTimer;
	// Use this for initialization
	void Start ()
    {
        destroyTimer = 0;
	}
	
	// Update is called once per frame
	void Update ()
    {
        destroyTimer += Time.deltaTime;

        if(destroyTimer >= destroyTime)
        {
            Destroy(gameObject);
        }
	}
}
