using UnityEngine;

[RequireComponent(typeof(Motor))]
public class Actor : MonoBehaviour
{
	// Actor holds the parts that a character is made of and hands them on.
	Motor motor;
	public Motor Motor { get { return motor; } }

	void Awake()
	{
		motor = GetComponent<Motor>();
	}
}
