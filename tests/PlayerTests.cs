/*
 * Tests for the player's body, the cart, the car, the swatters and the pickups, all built by
 * ExampleScene and driven by setting the Left and Right controller sticks and buttons before each
 * Engine.Run. The stub physics never simulates, so wheel rpm and isGrounded are set by hand and
 * velocities stay as the scripts left them, which lets exact values be checked. leftHand and
 * rightHand are filled by each call to Player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
	private RopeShot2 leftHand;
	private RopeShot2 rightHand;

	private HydraMovement Player() { return ExampleScene.Player(out leftHand, out rightHand); }

	// The player's left swatter, enabled, then swung that far in one frame. Its break speed comes
	// from the settings file.
	private PunchTrigger Swing(float distance)
	{
		Player();
		PunchTrigger swatter = ExampleScene.Child<PunchTrigger>(leftHand);
		swatter.shellBreakSpeed = 100;
		swatter.swatterEnabled = true;
		Engine.Run(1 / 60f);
		swatter.transform.position += new Vector3(0, 0, distance);
		Engine.Run(1 / 60f);
		return swatter;
	}

	[Fact]
	public void BodyDrivesWithTheLeftStickAtTheLoadedWalkSpeedAndRollingSounds()
	{
		HydraMovement player = Player();
		// The expected z speed is 20, not 5, so the loaded walk speed replaces the value set here;
		// the right wheel's rpm of 100 sets the rolling sound's pitch to 0.9.
		player.walkSpeed = 5;
		player.rightWheelCollider.rpm = 100;
		Left.JoystickY = 1;
		Engine.Run(1);
		Assert.Equal(20, player.rigidbody.velocity.z, 2);
		Assert.Equal(0, player.leftWheelCollider.brakeTorque);
		Assert.True(player.audioClipPlayer.audioSource.isPlaying && player.audioClipPlayer.audioSource.loop);
		Assert.Equal(0.9f, player.audioClipPlayer.audioSource.pitch, 3);
	}

	[Fact]
	public void BodyBrakesWhenIdleJumpsOnOneTurnsSteersInTheAirAndIgnoresInputInTheMenu()
	{
		HydraMovement player = Player();
		Engine.Run(0.05f);
		Assert.Equal(200, player.leftWheelCollider.brakeTorque);
		// Idle, the wheels brake with 200; pressing ONE on the ground gives an upward speed of 10.
		Right.SetButton(SixenseButtons.ONE, true);
		Engine.Run(0.1f);
		Assert.Equal(10, player.rigidbody.velocity.y, 3);
		Right.JoystickX = 0.1f;
		Engine.Run(1 / 60f);
		// A right stick of 0.1 turns the body 21 degrees about y in one frame; only the y parts of
		// the quaternions are compared.
		Assert.Equal(Quaternion.Euler(0, 21, 0).y, player.transform.rotation.y, 4);
		Right.JoystickX = 0;
		player.transform.rotation = Quaternion.identity;
		player.leftWheelCollider.isGrounded = player.rightWheelCollider.isGrounded = false;
		// Releasing and pressing again makes a fresh press; off the ground y stays 10, so there is
		// no second jump, and the left stick adds only 2 to z.
		Right.SetButton(SixenseButtons.ONE, false);
		Right.SetButton(SixenseButtons.ONE, true);
		Left.JoystickY = 1;
		Engine.Run(1);
		Assert.Equal(10, player.rigidbody.velocity.y, 3);
		Assert.Equal(2, player.rigidbody.velocity.z, 2);
		// Nothing in the stub slows a body, so z staying 2 in the menu means no new force was
		// applied.
		player.mainMenu.inMenu = true;
		Engine.Run(1);
		Assert.Equal(2, player.rigidbody.velocity.z, 2);
	}

	[Fact]
	public void EachWheelMeshSpinsWithItsOwnCollider()
	{
		HydraMovement player = Player();
		player.leftWheelCollider.rpm = 10;
		Engine.Run(0.5f);
		// 10 rpm is 60 degrees a second, so half a second turns the left mesh 30 degrees about x;
		// the right collider's rpm stays 0, so its mesh does not turn.
		Assert.Equal(Quaternion.Euler(30, 0, 0).x, player.leftWheelMesh.transform.localRotation.x, 3);
		Assert.Equal(0, player.rightWheelMesh.transform.localRotation.x, 5);
	}

	[Fact]
	public void CartSpinsWithTheRightStickAndTurnsTowardTheLeftStick()
	{
		PlayerMotor cart = ExampleScene.Cart();
		WheelCollider[] wheels = Children<WheelCollider>(cart);
		Right.JoystickX = 0.5f;
		Left.JoystickX = 1;
		Engine.Run(1);
		// Wheels come in the order Children returns them; a right stick of 0.5 gives torques of 5
		// with alternating signs.
		Assert.Equal(new float[] { 5, -5, 5, -5 }, wheels.Select(w => w.motorTorque));
		Assert.True((cart.transform.rotation * new Vector3(0, 0, 1)).x > 0.05f);
		Right.JoystickX = 0;
		Engine.Run(0.05f);
		Assert.All(wheels, w => Assert.Equal(0, w.motorTorque));
	}

	[Fact]
	public void AirborneCartTiltsWithTheSticksAndStopsSpinningWhenCentred()
	{
		PlayerMotor cart = ExampleScene.Cart();
		foreach (WheelCollider wheel in Children<WheelCollider>(cart))
			wheel.isGrounded = false;
		Right.JoystickX = 0.5f;
		Left.JoystickY = 1;
		Engine.Run(1 / 60f);
		// After one airborne frame, right stick 0.5 and left stick 1 give 0.5 about y and 5 about
		// x; centred sticks bring it back to zero.
		Assert.Equal(new Vector3(5, 0.5f, 0), cart.rigidbody.angularVelocity);
		Right.JoystickX = Left.JoystickY = 0;
		Engine.Run(1 / 60f);
		Assert.Equal(Vector3.zero, cart.rigidbody.angularVelocity);
	}

	[Fact]
	public void CarDrivesOnOneSteersWithTheLeftStickAndTurnsItsWheelMeshes()
	{
		WheelMotor car = ExampleScene.Car();
		WheelCollider frontLeft = car.frontLeftWheelEmpty.GetComponent<WheelCollider>();
		frontLeft.rpm = 100;
		Right.SetButton(SixenseButtons.ONE, true);
		Left.JoystickX = 1;
		Engine.Run(0.1f, 0.02f);
		Assert.All(Children<WheelCollider>(car), w => Assert.Equal(100, w.motorTorque));
		Assert.Equal(4, frontLeft.steerAngle);
		// 100 rpm is 600 degrees a second, so 0.1 s turns the front-left mesh 60 degrees, seen
		// here about its local y; the front-right collider has rpm 0.
		Assert.Equal(Quaternion.Euler(0, -60, 0).y, car.frontLeftWheelMeshL.transform.localRotation.y, 3);
		Assert.Equal(0, car.frontRightWheelMesh.transform.localRotation.y, 5);
	}

	[Fact]
	public void CarBrakesOnTwoReversesOnThreeSpinsInPlaceAndControlsItselfInTheAir()
	{
		WheelMotor car = ExampleScene.Car();
		WheelCollider[] wheels = Children<WheelCollider>(car);
		Right.SetButton(SixenseButtons.TWO, true);
		Right.SetButton(SixenseButtons.THREE, true);
		Engine.Run(0.05f);
		Assert.All(wheels, w => Assert.True(w.motorTorque == -100 && w.brakeTorque == 500));
		Right.SetButton(SixenseButtons.ONE, true);
		Right.SetButton(SixenseButtons.TWO, false);
		Engine.Run(0.05f);
		// THREE is still held, yet ONE gives full forward torque with no brake.
		Assert.All(wheels, w => Assert.True(w.motorTorque == 100 && w.brakeTorque == 0));
		Right.JoystickX = 0.5f;
		Engine.Run(0.05f);
		Assert.Equal(new float[] { 0.5f, -0.5f, 50, -50 }, wheels.Select(w => w.motorTorque));
		foreach (WheelCollider w in wheels)
			w.isGrounded = false;
		Engine.Run(0.02f, 0.02f);
		// Off the ground every wheel gets 100 again and the right stick's 0.5 becomes a turn rate
		// of 0.5 about y.
		Assert.Equal(new float[] { 100, 100, 100, 100 }, wheels.Select(w => w.motorTorque));
		Assert.Equal(0.5f, car.rigidbody.angularVelocity.y, 3);
	}

	[Fact]
	public void FastSwingOpensAShellAndAWorkerHatches()
	{
		CitShell shell = Shell();
		PunchTrigger swatter = Swing(1);
		// Swing(1) moves the swatter 1 unit in a 1/60 s frame, 60 units a second, and Swing(0.1f)
		// 6, so these tests need the loaded break speed to lie between the two.
		Assert.True(swatter.collider.enabled && swatter.collider.isTrigger && swatter.swatterParticles.isPlaying);
		// SendMessage stands in for the contact the stub physics never reports.
		swatter.gameObject.SendMessage("OnTriggerEnter", shell.rightShell.collider);
		FixedJoint joint = shell.rightShell.GetComponent<FixedJoint>();
		Assert.Same(shell.leftShell.rigidbody, joint.connectedBody);
		Assert.Equal(shell.shellOpenForce, joint.breakForce);
		Assert.Equal("CitShellBroken", shell.leftShell.tag);
		Engine.Run(0.2f);
		Assert.Single(GameObject.FindGameObjectsWithTag("CitSpawning"));
	}

	[Fact]
	public void SlowSwingOnlyPushesAFastOneCollectsAndAnOffSwatterHitsNothing()
	{
		CitShell shell = Shell();
		CitShellCollectable[] pickups = Children<CitShellCollectable>(ExampleScene.Collectables(3));
		PunchTrigger swatter = Swing(0.1f);
		swatter.gameObject.SendMessage("OnTriggerEnter", shell.rightShell.collider);
		swatter.gameObject.SendMessage("OnTriggerEnter", pickups[0].collider);
		// The slow hit pushes the right shell at 10 along z but leaves it whole, and does not
		// collect the first pickup.
		Assert.Equal(10, shell.rightShell.rigidbody.velocity.z, 3);
		Assert.Equal("CitShell", shell.rightShell.tag);
		Assert.True(pickups[0].rigidbody.useGravity);
		swatter.transform.position += new Vector3(0, 0, 1);
		Engine.Run(1 / 60f);
		swatter.gameObject.SendMessage("OnTriggerEnter", pickups[1].collider);
		Assert.False(pickups[1].rigidbody.useGravity);
		Assert.Equal(Color.blue, pickups[1].renderer.material.color);
		swatter.swatterEnabled = false;
		Engine.Run(1 / 60f);
		Assert.False(swatter.collider.enabled || swatter.audioClipPlayer.audioSource.isPlaying);
		// pickups[2] keeping its gravity shows that the switched-off swatter collects nothing.
		swatter.gameObject.SendMessage("OnTriggerEnter", pickups[2].collider);
		Assert.True(pickups[2].rigidbody.useGravity);
	}

	[Fact]
	public void PunchedBummerLetsGoAndTheWorkerItAttackedWaitsThenMovesOn()
	{
		ExampleScene.Tower().ActivateTower();
		CitAI worker = Worker(Vector3.zero);
		worker.FindChargingStation();
		GameObject station = worker.destinationStation;
		GameObject bummer = ExampleScene.Make("Bummer", null, new Vector3(2, 0, 0));
		BummerAI bummerInfo = bummer.AddComponent<BummerAI>();
		bummerInfo.attacking = true;
		bummerInfo.destinationCit = worker.gameObject;
		GameObject bone = ExampleScene.Make("BummerBone", bummer, new Vector3(2, 1, 0));
		bone.tag = "BummerBone";
		bone.AddComponent<Collider>();
		bone.AddComponent<BummerBone>().bummerInfo = bummerInfo;
		worker.attacker = bummer;
		worker.attackerInfo = bummerInfo;
		worker.underAttack = true;
		PunchTrigger swatter = Swing(1);
		// Swinging alone does not end the attack; only hitting the bone does.
		Assert.True(worker.underAttack);
		swatter.gameObject.SendMessage("OnTriggerEnter", bone.collider);
		Assert.True(!bummerInfo.attacking && bummerInfo.destinationCit == null && bummerInfo.waiting);
		Steps(1);
		Assert.False(worker.underAttack);
		// After a step the worker is no longer under attack, waits idling, and its charging
		// station is freed.
		Assert.True(worker.waiting && worker.citAnimator.GetBool("Idling"));
		Assert.Equal("ChargeStationNotUsed", station.tag);
	}

	[Fact]
	public void CollectedPickupChangesColourHidesAndGoesWhileASecondCallDoesNothing()
	{
		CollectableCounter counter = ExampleScene.Collectables(3);
		CitShellCollectable pickup = ExampleScene.Child<CitShellCollectable>(counter);
		Engine.Run(0.05f);
		pickup.StartCoroutine(pickup.Collected(Quaternion.identity));
		Assert.Equal(pickup.collectedColor, pickup.renderer.material.color);
		Assert.True(pickup.collectedParticles.isPlaying && !pickup.collectableParticles.isPlaying);
		Assert.Same(pickup.audioClipPlayer.audioClips[3], pickup.audioClipPlayer.audioSource.clip);
		Engine.Run(2.1f);
		Assert.False(pickup.renderer.enabled);
		Assert.True(pickup.destroyedParticles.isPlaying && !pickup.collectedParticles.isPlaying);
		Assert.Same(pickup.audioClipPlayer.audioClips[1], pickup.audioClipPlayer.audioSource.clip);
		// A second Collected call on the hidden pickup must do nothing.
		pickup.StartCoroutine(pickup.Collected(Quaternion.identity));
		Engine.Run(5);
		// Assert.True with == uses the engine's overloaded equality, under which a destroyed
		// object equals null; Assert.Null would test the plain reference.
		Assert.True(pickup == null);
		// No "2 of 3" text means the second call did not count the pickup again.
		Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "2 of 3");
	}

	[Fact]
	public void CounterShowsTheCountTwoUnitsAboveThePickup()
	{
		CollectableCounter counter = ExampleScene.Collectables(3);
		Engine.Run(0.05f);
		counter.StartCoroutine(counter.ShowCount(new Vector3(1, 1, 1), Quaternion.identity));
		Engine.Run(0.3f);
		// Objects keep the default tag, so FindGameObjectsWithTag("Untagged") lists them all and
		// the counter text is picked by name; it appears 2 units above the given position.
		GameObject text = GameObject.FindGameObjectsWithTag("Untagged").Single(g => g.name == "1 of 3");
		Assert.Equal(new Vector3(1, 3, 1), text.transform.position);
	}
}
