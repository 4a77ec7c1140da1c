using UnityEngine;

public class FullHealthMoveTrigger : FullHealthTrigger
{
	public MoveToPosition[] moves;	// Objects to move

	// One Time Trigger functionality is inherited from FullHealthTrigger
	protected override void OnFullHealthTrigger()
	{
		// Trigger moves
		for (int i = 0; i < moves.Length; i++)
		{
			moves[i].Move();
		}
	}
}
