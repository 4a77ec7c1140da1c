/*
 * Flies a PlayerShip built by Ship() with fixed tuning and checks its rigidbody's velocity and
 * rotation under held keys and mouse axes. It then checks that the Win goal fires for the ship but
 * not for a rock.
 */
using UnityEngine;
using Xunit;

public class ShipTests : SceneTest
{
	static PlayerShip Ship()
	{
		GameObject go = Level.Make("Ship", null, Vector3.zero);
		go.AddComponent<BoxCollider>();
		go.AddComponent<Rigidbody>().useGravity = false;
		PlayerShip ship = go.AddComponent<PlayerShip>();
		ship.moveAcceleration = 10;
		ship.moveDrag = 5;
		ship.maxMoveSpeed = 4;
		ship.rotateSpeed = 100;
		return ship;
	}

	[Fact]
	public void FliesAfterItsWaitWithinItsSpeedAndPitch()
	{
		Rigidbody body = Ship().GetComponent<Rigidbody>();
		Input.SetKey(KeyCode.W, true);
		Frames(10);
		Assert.True(Screen.lockCursor);
		// The cursor locks within ten frames, but the ship has not moved yet.
		Assert.Equal(Vector3.zero, body.velocity);
		Frames(60);
		// Speed is capped at the maxMoveSpeed of 4.
		Assert.Equal(new Vector3(0, 0, 4), body.velocity);
		Input.SetKey(KeyCode.W, false);
		Frames(10);
		Assert.Equal(3, body.velocity.z, 3);

		Input.SetKey(KeyCode.D, true);
		Input.SetAxis("Mouse X", 1);
		Input.SetAxis("Mouse Y", -1);
		// Strafing and turning keep the speed at the cap of 4, while pitch is expected to end at
		// 90 going down and at 270 going up.
		Frames(100);
		Assert.Equal(90, body.rotation.eulerAngles.x, 3);
		Assert.Equal(200, body.rotation.eulerAngles.y, 3);
		Assert.Equal(4, body.velocity.magnitude, 3);
		Input.SetAxis("Mouse Y", 1);
		Frames(200);
		Assert.Equal(270, body.rotation.eulerAngles.x, 3);
	}

	[Fact]
	public void WinsWhenTheShipEntersOnly()
	{
		TextMesh text = Level.Make("WinText", null, Vector3.zero).AddComponent<TextMesh>();
		Win win = Level.Box<Win>("Goal", new Vector3(0, 0, 10), new Vector3(2, 2, 2));
		win.GetComponent<BoxCollider>().isTrigger = true;
		win.winText = text;
		win.winClip = new AudioClip();
		win.winClip.name = "fanfare";
		PlayerShip ship = Ship();
		Transform rock = Level.Box<BoxCollider>("Rock", Vector3.zero, new Vector3(1, 1, 1)).transform;
		Frames(1);
		Assert.False(text.gameObject.activeSelf);

		rock.position = win.transform.position;
		Frames(1);
		Assert.False(text.gameObject.activeSelf);
		ship.transform.position = win.transform.position;
		// Heard captures console output, and winning is expected to print the clip's name.
		Assert.Equal("fanfare\n", Heard(delegate { Frames(1); }));
		Assert.True(text.gameObject.activeSelf);
		Assert.Equal(0, Time.timeScale);
	}
}
