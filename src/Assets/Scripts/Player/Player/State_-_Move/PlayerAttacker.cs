using UnityEngine;

public class PlayerAttacker : MonoBehaviour
{
	public Attack attack;	// The attack to trigger

	public KeyCode attackKey;	// Key to fire
	public bool attackOnKeyDownOnly;	// Only attack on key down?

	// Update is called once per frame
	void Update()
	{
		if (!Player.Instance.CanControl)
		{
			return;
		}

		if (!attackOnKeyDownOnly && Input.GetKey(attackKey) || attackOnKeyDownOnly && Input.GetKeyDown(attackKey))
		{
			attack.FireAttack();
		}
	}
}
