/*
 * Tests the Motor that moves and turns a character on a floor. Body builds a 40 by 40 floor and a
 * capsule body, adding a NavMeshAgent when asked. Each test gives the Motor a command, runs
 * frames, and checks velocity, position, angles, grounding or the events it raises. Tolerances
 * such as 0.075 set how close a waypoint move must end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MotorTests : SceneTest
{
	// A character with its pivot at its feet, standing on a wide floor
	static Motor Body(Vector3 position, bool navigating = false)
	{
		Level.Floor(Vector3.zero, new Vector3(40, 1, 40));
		GameObject go = Level.Make("Body", null, position);
		if (navigating) go.AddComponent<NavMeshAgent>();
		go.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
		return go.AddComponent<Motor>();
	}

	[Fact]
	public void MovesTowardTheVelocityAndStops()
	{
		Motor motor = Body(Vector3.zero);
		// The Vector2 direction (1, 0) maps to world +x; with speed 4 and 20 as the third
		// argument, the velocity reaches 4 within 20 frames.
		motor.Move(new Vector2(1, 0), 4, 20);
		Frames(20);
		Assert.Equal(4, motor.CurrentVelocity.x, 3);
		Assert.True(motor.IsMoving);
		// After the ramp-up the average still trails the current velocity, so it lies between 1
		// and 3.9.
		Assert.InRange(motor.AverageVelocity.x, 1, 3.9f);
		Assert.True(motor.transform.position.x > 1);

		// A Vector3 direction with a large third argument reaches 2 along +z within five frames.
		motor.Move(new Vector3(0, 0, 1), 2, 100);
		Frames(5);
		Assert.Equal(new Vector3(0, 0, 2), motor.CurrentVelocity);
		motor.Stop();
		Frames(2);
		Assert.False(motor.IsMoving);

		// With 1 as the third argument the velocity would fall slowly, but StopMoving(true) brings
		// it to zero in one frame.
		motor.Move(new Vector2(1, 0), 4, 1);
		Frames(20);
		motor.StopMoving(true);
		Frames(1);
		Assert.Equal(Vector3.zero, motor.CurrentVelocity);
	}

	[Fact]
	public void ArrivesAtAWaypointPrecisely()
	{
		Motor motor = Body(Vector3.zero);
		List<string> events = new List<string>();
		motor.MovingToWaypoint += delegate { events.Add("moving"); };
		motor.ArrivedAtWaypoint += delegate { events.Add("arrived"); };
		motor.MoveToWaypoint(Level.Make("Goal", null, new Vector3(3, 0, 0)).transform);
		Assert.True(motor.IsNavigatingToWaypoint);
		Frames(150);
		// MovingToWaypoint fires once at the start and ArrivedAtWaypoint once on arrival, in that
		// order.
		Assert.Equal(new string[] { "moving", "arrived" }, events);
		Assert.False(motor.IsNavigatingToWaypoint);
		Assert.InRange((motor.transform.position - new Vector3(3, 0, 0)).magnitude, 0, 0.075f);
	}

	[Fact]
	public void FollowsEachWaypointAndStopsAtItsDistance()
	{
		Motor motor = Body(Vector3.zero);
		float nearest = 10;
		motor.MoveToWaypoint(new Vector3[] { new Vector3(0, 0, 2), new Vector3(2, 0, 2) });
		for (int i = 0; i < 150; i++)
		{
			Frames(1);
			nearest = System.Math.Min(nearest, (motor.transform.position - new Vector3(0, 0, 2)).magnitude);
		}
		// On its way to the second waypoint, the path passes within 0.2 of the first.
		Assert.InRange(nearest, 0, 0.2f);
		Assert.InRange((motor.transform.position - new Vector3(2, 0, 2)).magnitude, 0, 0.075f);

		motor.MoveToWaypoint(new Vector3(2, 0, 8), 5, 100, 2, false);
		Frames(100);
		Assert.False(motor.IsNavigatingToWaypoint);
		// The fourth argument, 2, matches stopping about 2 short of z=8, between 5.9 and 6.5.
		Assert.InRange(motor.transform.position.z, 5.9f, 6.5f);
	}

	[Fact]
	public void TakesTheNavMeshPathWhenAsked()
	{
		Motor motor = Body(Vector3.zero, true);
		// Without the NavMesh, the path is only the target lowered to the floor at y=0; with it,
		// the path also starts at the body's position.
		Assert.Equal(new Vector3[] { new Vector3(4, 0, 0) }, motor.GetPathToWaypoint(new Vector3(4, 1, 0), false));
		Assert.Equal(new Vector3[] { Vector3.zero, new Vector3(4, 0, 0) }, motor.GetPathToWaypoint(new Vector3(4, 1, 0)));
		motor.MoveToWaypoint(new Vector3(0, 0, 3), true);
		Assert.Equal(2, motor.Waypoints.Length);
		Frames(150);
		Assert.InRange((motor.transform.position - new Vector3(0, 0, 3)).magnitude, 0, 0.075f);
		// The agent's nextPosition ends equal to the body's position.
		Assert.Equal(motor.transform.position, motor.NavMeshAgent.nextPosition);
	}

	[Fact]
	public void RotatesToATargetAndTracksOne()
	{
		Motor motor = Body(Vector3.zero);
		int rotated = 0;
		motor.RotatedToTarget += delegate { rotated++; };
		motor.RotateToTarget(new Vector3(5, 0, 0));
		Frames(100);
		// RotatedToTarget fires once for each finished turn, and a point at +x gives a body angle
		// of 90.
		Assert.Equal(1, rotated);
		Assert.Equal(90, motor.BodyAngle, 2);
		motor.RotateToTarget(Quaternion.Euler(0, 180, 0));
		Frames(100);
		Assert.Equal(2, rotated);
		Assert.Equal(180, motor.BodyAngle, 2);

		Transform target = Level.Make("Target", null, new Vector3(-5, 0, 0)).transform;
		int stopped = 0;
		motor.StoppedTracking += delegate { stopped++; };
		motor.TrackTarget(target);
		Frames(100);
		Assert.Equal(270, motor.BodyAngle, 1);
		target.position = new Vector3(0, 0, 5);
		Frames(100);
		// DeltaAngle is measured from 0, so an angle of 360 also passes.
		Assert.Equal(0, Mathf.DeltaAngle(0, motor.BodyAngle), 1);
		Assert.Equal(0, stopped);
		// With true, tracking ends once the body faces the target and StoppedTracking is raised
		// once.
		motor.TrackTarget(target, true);
		target.position = new Vector3(5, 0, 0);
		Frames(100);
		Assert.Equal(1, stopped);
		Assert.False(motor.IsTracking);
		Assert.Equal(90, motor.BodyAngle, 2);
	}

	[Fact]
	public void OrientsToItsVelocityAndSetsRotations()
	{
		Motor motor = Body(Vector3.zero);
		motor.head = Level.Make("Head", motor.transform, new Vector3(0, 1.6f, 0)).transform;
		motor.OrientToVelocity();
		motor.Move(new Vector2(-1, 0), 2, 100);
		Frames(100);
		// With OrientToVelocity on, moving along -x turns the body to 270.
		Assert.Equal(270, motor.BodyAngle, 1);

		motor.SetRotation(45, 20);
		Assert.Equal(45, motor.BodyAngle, 3);
		Assert.Equal(20, motor.HeadAngle, 3);
		motor.SetRotation(10);
		// Setting only the body angle leaves the head at its previous angle.
		Assert.Equal(20, motor.HeadAngle, 3);
		motor.ResetHead();
		Assert.Equal(0, motor.HeadAngle, 3);
	}

	[Fact]
	public void StandsOnTheFloorAndSnapsToIt()
	{
		Motor motor = Body(new Vector3(0, 0.05f, 0));
		Frames(30);
		Assert.True(motor.IsGrounded);
		// Starting 0.05 above the floor, the body becomes grounded and snaps to within 0.001 of
		// the floor.
		Assert.InRange(motor.transform.position.y, 0, 0.001f);
		motor.SetPosition(new Vector3(1, 0, 1));
		Assert.Equal(new Vector3(1, 0, 1), motor.transform.position);
	}

	[Fact]
	public void FallsToTerminalVelocityOffTheFloor()
	{
		Motor motor = Body(new Vector3(0, 10, 0));
		List<bool> grounded = new List<bool>();
		motor.Grounded += grounded.Add;
		Frames(60);
		// Grounded is raised only once, with false, because there is no floor under the body at
		// y=10.
		Assert.Equal(new bool[] { false }, grounded);
		Assert.Equal(-motor.terminalVelocity, motor.VerticalVelocity);
		Assert.True(motor.transform.position.y < 5);
		motor.enabled = false;
		// Disabling the Motor zeroes both its vertical velocity and the rigidbody's velocity.
		Assert.Equal(0, motor.VerticalVelocity);
		Assert.Equal(Vector3.zero, motor.Rigidbody.velocity);
	}

	[Fact]
	public void ASteepOrTriggerFloorDoesNotGround()
	{
		Motor steep = Body(Vector3.zero);
		// A slope limit of 0 makes even the flat floor too steep.
		steep.slopeLimit = 0;
		Frames(5);
		Assert.False(steep.IsGrounded);

		Engine.Clear();
		Motor motor = Body(Vector3.zero);
		// A trigger floor is not ground, so the body falls below y=0.
		Object.FindObjectOfType<BoxCollider>().isTrigger = true;
		Frames(5);
		Assert.False(motor.IsGrounded);
		Assert.True(motor.transform.position.y < 0);
	}

	[Fact]
	public void RootMotionDrivesTheAnimator()
	{
		Motor motor = Body(Vector3.zero);
		motor.useRootMotion = true;
		motor.animator = motor.gameObject.AddComponent<Animator>();
		motor.Move(new Vector2(0, 1), 2, 1000);
		Frames(20);
		Assert.Equal(2, motor.animator.GetFloat("VSpeed"), 3);
		Assert.Equal(0, motor.animator.GetFloat("HSpeed"), 3);
		// Animator.deltaPosition is always zero, so root motion leaves the body in place while the
		// animator's speed values are still set.
		Assert.Equal(Vector3.zero, motor.transform.position);
	}
}
