/*
 * Tests for the smaller example scripts. Each builds objects through ExampleScene, advances the
 * engine with Engine.Run, then checks the positions, components, saved file or log text that the
 * scripts left behind; the log comes from the SceneTest base.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class MiscTests : SceneTest
{
	[Fact]
	public void AirshipFliesToEachTargetInTurnAndWraps()
	{
		AirShipAI ship = ExampleScene.AirShip();
		ship.speed = 50;
		List<string> reached = new List<string>();
		GameObject target = ship.nextTarget;
		// 1200 frames of 1/60 s give twenty seconds to reach four targets; a change of nextTarget
		// marks an arrival, and the ship must then be within 3 units of the target it left.
		for (int frame = 0; frame < 1200 && reached.Count < 4; frame++) {
			Engine.Run(1 / 60f);
			if (ship.nextTarget != target) {
				Assert.True(Vector3.Distance(ship.transform.position, target.transform.position) < 3);
				reached.Add(target.name);
				target = ship.nextTarget;
			}
		}
		// The fourth arrival is AirShipTarget0 again, so after the third target the path wraps.
		Assert.Equal(new[] { "AirShipTarget0", "AirShipTarget1", "AirShipTarget2", "AirShipTarget0" }, reached);
		Assert.Contains("Airship End Of Path Reached", log.ToString());
	}

	[Fact]
	public void CameraCirclesTheTargetAtItsDistanceAndLooksAtIt()
	{
		GameObject target = ExampleScene.Make("Target", null, new Vector3(5, 0, 5));
		HUDFPS camera = ExampleScene.Camera(target.transform);
		Engine.Run(1);
		Vector3 position = camera.transform.position;
		// After one second the camera sits 3 units from the target across x and z, placed by the
		// sine and cosine of Time.time, at height 10.
		Assert.Equal(new Vector3(5 + Mathf.Sin(Time.time) * 3, 10, 5 + Mathf.Cos(Time.time) * 3), position);
		Vector3 forward = camera.transform.rotation * new Vector3(0, 0, 1);
		Assert.True(Vector3.Distance(forward, (target.transform.position - position).normalized) < 1e-4f);
	}

	[Fact]
	public void CenterOfMassIsSetAtStart()
	{
		WheelMotor car = ExampleScene.Car();
		Engine.Run(0.05f);
		Assert.Equal(new Vector3(0, -1, 0), car.rigidbody.centerOfMass);
	}

	[Theory]
	[InlineData(1 / 60f, "60.00 FPS", 0)]
	[InlineData(1 / 20f, "20.00 FPS", 1)]
	[InlineData(1 / 5f, "5.00 FPS", 2)]
	public void FrameCounterShowsTheRateInItsGUITextColouredByIt(float frameTime, string text, int colour)
	{
		HUDFPS fps = ExampleScene.Camera(ExampleScene.Make("Target", null, Vector3.zero).transform);
		Engine.Run(1, frameTime);
		Assert.Equal(text, fps.guiText.text);
		Assert.Equal(new[] { Color.green, Color.yellow, Color.red }[colour], fps.guiText.material.color);
	}

	[Fact]
	public void FrameCounterWithoutAGUITextDisablesItself()
	{
		// No GUIText is added here, so the counter must turn itself off and log why.
		HUDFPS fps = ExampleScene.Make("Fps", null, Vector3.zero).AddComponent<HUDFPS>();
		Engine.Run(0.05f);
		Assert.False(fps.enabled);
		Assert.Contains("needs a GUIText", log.ToString());
	}

	[Fact]
	public void MyComponentLogsItsValuesAtStart()
	{
		MyComponent component = ExampleScene.Make("MyComponent", null, Vector3.zero).AddComponent<MyComponent>();
		component.MyName = "Name";
		component.JustSomething = 7;
		Engine.Run(0.05f);
		Assert.Contains("Component started! Name 7", log.ToString());
	}

	[Fact]
	public void SetPrefTestSavesItsFloat()
	{
		string file = Path.Combine(System.AppContext.BaseDirectory, "PlayerPrefs.txt");
		// Deleting first keeps a file from an earlier run from passing the check; Save writes
		// invariant-culture text, so 1.45 keeps its dot, and Trim drops the line break
		// WriteAllLines adds.
		File.Delete(file);
		ExampleScene.Make("SetPrefTest", null, Vector3.zero).AddComponent<SetPrefTest>();
		Engine.Run(0.05f);
		Assert.Equal("TestFloatThingy 1.45", File.ReadAllText(file).Trim());
	}

	[Fact]
	public void StandAloneDemoLogsEachStoredObject()
	{
		ExampleScene.Make("StandAloneDemo", null, Vector3.zero).AddComponent<StandAloneDemo>();
		Engine.Run(0.05f);
		// Console line endings may be \r\n, so carriage returns are stripped; the trailing \n
		// makes each expected line match whole, not as the start of a longer one.
		Assert.Contains("MyObject: Test (1), Name (First)\n", log.ToString().Replace("\r", ""));
		Assert.Contains("MyObject: Test (2), Name (Second)\n", log.ToString().Replace("\r", ""));
		Assert.Contains("MyObject: Test (3), Name (Third)\n", log.ToString().Replace("\r", ""));
	}

	[Fact]
	public void ResetCarPutsTheTargetBackOnR()
	{
		Transform car = ExampleScene.Car().transform;
		car.rotation = Quaternion.Euler(0, 90, 0);
		ExampleScene.Make("ResetCar", null, Vector3.zero).AddComponent<resetCar>().target = car;
		Engine.Run(0.05f);
		Assert.Equal(new Vector3(20, 1, -20), car.position);
		// One frame after R the car must be at (0, 0.2, 0) with w of 1 to five places, so the
		// 90-degree turn set above is undone.
		Engine.Press("r");
		Engine.Run(1 / 60f);
		Assert.Equal(new Vector3(0, 0.2f, 0), car.position);
		Assert.Equal(1, car.rotation.w, 5);
	}
}
