using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Win : MonoBehaviour
{
	// Display some text and pause the game on win
	public TextMesh winText;
	public AudioClip winClip;

	// Use this for initialization
	void Start()
	{
		winText.gameObject.SetActive(false);
	}

	void OnTriggerEnter(Collider collider)
	{
		PlayerShip ship = collider.GetComponent<PlayerShip>();

		if (ship != null)
		{
			winText.gameObject.SetActive(true);
			Time.timeScale = 0;

			if (winClip != null)
			{
				AudioSource.PlayClipAtPoint(winClip, transform.position);
			}
		}
	}
}
