using UnityEngine;
using UnityEngine.UI;

public class Lose : MonoBehaviour
{
	// Display some text and pause the game on lose
	public Text loseText;
	public AudioClip loseClip;

	// Use this for initialization
	void Start ()
	{
		if (loseText != null)
		{
			loseText.gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		if (loseText != null)
		{
			loseText.gameObject.SetActive(true);
		}

		Time.timeScale = 0;

		if (loseClip != null)
		{
			AudioSource.PlayClipAtPoint(loseClip, transform.position);
		}
	}
}
