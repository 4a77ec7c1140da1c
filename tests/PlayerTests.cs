/*
 * Drives the player and its camera through simulated frames: each test builds a scene with the
 * SceneTest helpers, holds keys or sets mouse axes, steps frames and checks transforms, motor
 * values and the current state. Walking, turning, head pitch, the control lock, jumping, falling,
 * camera transitions and spawning are covered.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
	[Fact]
	public void WalksAlongTheCameraAndTurnsWithTheMouse()
	{
		Player player = Rig();
		Motor motor = player.Actor.Motor;
		Input.SetKey(KeyCode.W, true);
		Frames(30);
		Assert.Equal(player.FindState<GroundState>().moveSpeed, motor.CurrentVelocity.z, 3);
		Assert.InRange(player.transform.position.z, 2, 3);
		// A zero-frame hold just releases W and steps one frame before the turn.
		Hold(KeyCode.W, 0);

		Input.SetAxis("Mouse X", 1);
		Frames(25);
		Input.SetAxis("Mouse X", 0);
		Frames(10);
		float yaw = player.transform.eulerAngles.y;
		Assert.InRange(yaw, 60, 120);
		Vector3 start = player.transform.position;
		Hold(KeyCode.D, 20);
		// Strafing with D must head within a degree of the turned yaw plus 90, so movement follows
		// the player's facing rather than the world axes.
		Assert.InRange(Vector3.Angle(player.transform.position - start, Quaternion.Euler(0, yaw + 90, 0) * Vector3.forward), 0, 1);

		Input.SetAxis("Mouse Y", -1);
		Frames(60);
		Assert.Equal(90, motor.HeadAngle, 1);
	}

	[Fact]
	public void NoInputMovesThePlayerWhileItCannotControl()
	{
		Player player = Rig();
		// With control off, neither the held W nor mouse movement may move or turn the player.
		player.CanControl = false;
		Input.SetAxis("Mouse X", 1);
		Hold(KeyCode.W, 30);
		Assert.Equal(Vector3.zero, player.transform.position);
		Assert.Equal(0, player.transform.eulerAngles.y);
	}

	[Fact]
	public void JumpsAndLandsBackOnTheGround()
	{
		Player player = Rig();
		List<PlayerState> changes = new List<PlayerState>();
		// Subscribing after Rig's frame leaves the initial state out, so only the jump and the
		// landing are recorded.
		player.StateChanged += changes.Add;
		Hold(KeyCode.Space, 1);
		Frames(10);
		Assert.IsType<JumpState>(player.CurrentState);
		Assert.True(player.transform.position.y > 1);
		Frames(40);
		Assert.IsType<GroundState>(player.CurrentState);
		Assert.InRange(player.transform.position.y, -0.01f, 0.01f);
		Assert.Equal(new PlayerState[] { player.FindState<JumpState>(), player.FindState<GroundState>() }, changes);
	}

	[Fact]
	public void WalkingOffALedgeFalls()
	{
		// The 2 by 2 floor runs out under the walking player, and the fall is expected to be in
		// JumpState.
		Level.Floor(Vector3.zero, new Vector3(2, 1, 2));
		Player player = Level.Player(Vector3.zero);
		Hold(KeyCode.W, 30);
		Assert.IsType<JumpState>(player.CurrentState);
		Assert.True(player.transform.position.y < 0);
	}

	[Fact]
	public void FallStateTakesItsJumpSpeedOnAPressWhileRisingAndLandsIntoItsGroundState()
	{
		Player player = Rig();
		FallState fall = Level.Make("Fall", player.transform, Vector3.zero).AddComponent<FallState>();
		fall.groundState = player.FindState<GroundState>();
		player.TransitionToState(fall);
		// Jump(5) makes the player rise, so the Space press comes while it is going up.
		player.Actor.Motor.Jump(5);
		Input.SetKey(KeyCode.Space, true);
		Frames(1);
		// One frame later the press has replaced the vertical velocity with the state's jumpSpeed.
		Assert.Equal(fall.jumpSpeed, player.Actor.Motor.VerticalVelocity);
		Frames(200);
		Assert.Same(fall.groundState, player.CurrentState);
	}

	class CountingState : PlayerCameraState
	{
		public int inputs = 0;

		protected override void OnProcessInput()
		{
			inputs++;
		}
	}

	[Fact]
	public void CameraEntersItsFirstStateAndTransitions()
	{
		GameObject eye = new GameObject("Camera");
		// The camera object stays inactive while both child states are added, and after activation
		// the first one is expected as startingState.
		eye.SetActive(false);
		PlayerCamera camera = eye.AddComponent<PlayerCamera>();
		FirstPersonState first = Level.Make("First", eye.transform, Vector3.zero).AddComponent<FirstPersonState>();
		CountingState other = Level.Make("Other", eye.transform, Vector3.zero).AddComponent<CountingState>();
		eye.SetActive(true);
		eye.transform.position = new Vector3(1, 2, 3);
		Frames(1);
		Assert.Same(first, camera.startingState);
		Assert.Equal(Vector3.zero, eye.transform.position);

		int exits = 0;
		first.Exited += delegate { exits++; };
		camera.TransitionToState(other);
		Frames(2);
		Assert.Equal(1, exits);
		// Two frames give two inputs, so the current state processes input once per frame.
		Assert.Equal(2, other.inputs);
		camera.CanControl = false;
		Frames(2);
		Assert.Equal(2, other.inputs);

		eye.transform.position = new Vector3(1, 2, 3);
		first.TransitionOn();
		Assert.Equal(Vector3.zero, eye.transform.position);
	}

	[Fact]
	public void SpawnPlacesThePlayer()
	{
		Player player = Rig();
		Transform point = Level.Make("Spawn", null, new Vector3(5, 0, 5)).transform;
		point.rotation = Quaternion.Euler(0, 90, 0);
		player.Spawn(point);
		Assert.Equal(point.position, player.transform.position);
		Assert.Equal(90, player.transform.eulerAngles.y, 3);
		player.Spawn(Vector3.zero, Quaternion.identity);
		Assert.Equal(Vector3.zero, player.transform.position);
	}
}
