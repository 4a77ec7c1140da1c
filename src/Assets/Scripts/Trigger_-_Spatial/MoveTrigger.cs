using UnityEngine;

public class MoveTrigger : SpatialTrigger
{
	public MoveToPosition[] moves;	// Objects to move

	protected override void OnTrigger(Collider collider)
	{
		// Trigger moves
		for (int i = 0; i < moves.Length; i++)
		{
			moves[i].Move();
		}
	}
}
