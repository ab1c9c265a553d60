using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene and clock with the example's prefabs registered, both Hydra
// controllers enabled and at rest, and the scripts' log captured.
public abstract class SceneTest
{
	protected StringWriter log = new StringWriter();
	protected static SixenseInput.Controller Left { get { return SixenseInput.GetController(SixenseHands.LEFT); } }
	protected static SixenseInput.Controller Right { get { return SixenseInput.GetController(SixenseHands.RIGHT); } }

	protected SceneTest()
	{
		Engine.Reset();
		ExampleScene.RegisterPrefabs();
		Console.SetOut(log);
		foreach (SixenseInput.Controller c in new[] { Left, Right }) {
			c.Enabled = true;
			c.JoystickX = c.JoystickY = 0;
			foreach (SixenseButtons b in Enum.GetValues<SixenseButtons>())
				c.SetButton(b, false);
		}
	}

	// A worker made from the "Cit" prefab.
	protected static CitAI Worker(Vector3 position)
	{
		return ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Cit"), position, Quaternion.identity)).GetComponent<CitAI>();
	}

	// A shell from the "CitShell" prefab on a spawn point, as the spawn controller leaves it.
	protected static CitShell Shell()
	{
		GameObject spawn = ExampleScene.Make("CitSpawn1", null, new Vector3(10, 0, 0));
		spawn.tag = "CitSpawnUsed";
		CitShell shell = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("CitShell"), spawn.transform.position, Quaternion.identity)).GetComponent<CitShell>();
		shell.spawnPoint = spawn;
		return shell;
	}

	// The T of each child of the component's object that has one, in order.
	protected static T[] Children<T>(Component parent) where T : Component
	{
		return parent.transform.Cast<Transform>().Select(t => t.GetComponent<T>()).Where(c => c != null).ToArray();
	}

	// One physics step a frame.
	protected static void Steps(int steps) { Engine.Run(steps * 0.02f, 0.02f); }
}
