/*
 * Shows one objective at a time in a UI text; adding one replaces the previous text, and clearing
 * blanks it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Objective : MonoBehaviour
{
	public Text text;

	void Awake()
	{
		text.text = string.Empty;
	}

	public void AddObjective(string objective)
	{
		text.text = objective;
	}

	public void ClearObjective()
	{
		text.text = string.Empty;
	}
}
