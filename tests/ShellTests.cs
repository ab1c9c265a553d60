/*
 * Checks spawning and the objects around workers: a shell that hatches one worker when broken or
 * when a half's joint breaks, the spawner that puts shells on free spawn points, ragdoll bodies
 * and bones, stations and rechargers that show their state in tags, and sector hubs that total
 * station charge.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShellTests : SceneTest
{
	[Fact]
	public void BreakShellHatchesADisabledWorkerAndTheShellGoesTwentySecondsLater()
	{
		CitShell shell = Shell();
		Engine.Run(0.05f);
		// Nothing hatches within 0.05 s of the break; by 0.15 s one worker tagged CitSpawning
		// exists, down and recovering, on the right half.
		shell.StartCoroutine(shell.BreakShell(Vector3.zero));
		Engine.Run(0.05f);
		Assert.Empty(GameObject.FindGameObjectsWithTag("CitSpawning"));
		Engine.Run(0.1f);
		CitAI worker = GameObject.FindGameObjectsWithTag("CitSpawning").Single().GetComponent<CitAI>();
		Assert.Equal("Cit(Clone)", worker.name);
		Assert.True(worker.disabled && worker.recovering);
		Assert.Equal(shell.rightShell.transform.position, worker.transform.position);
		Assert.True(shell.rightShell.GetComponent<ParticleSystem>().isPlaying && shell.leftShell.GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal("CitSpawn", shell.spawnPoint.tag);
		// The shell is removed 20 s after the break: present at 19.95 s, gone at 20.15 s, where
		// Unity's == reports it as null.
		Engine.Run(19.8f);
		Assert.True(shell != null);
		Engine.Run(0.2f);
		Assert.True(shell == null && worker != null);
	}

	[Fact]
	public void JointBreakOnEitherHalfHatchesOneWorker()
	{
		CitShell shell = Shell();
		Engine.Run(0.05f);
		shell.leftShell.SendMessage("OnJointBreak", 600f);
		// Both halves are tagged broken, yet the second break adds no second worker.
		shell.rightShell.SendMessage("OnJointBreak", 600f);
		Assert.Equal("CitShellBroken", shell.rightShell.tag);
		Assert.Equal("CitShellBroken", shell.leftShell.tag);
		Engine.Run(0.2f);
		Assert.Single(GameObject.FindGameObjectsWithTag("CitSpawning"));
	}

	[Fact]
	public void SpawnerPutsAShellOnAFreeSpawnPoint()
	{
		CitSpawnController spawner = ExampleScene.Spawner(10, 4);
		Engine.Run(0.05f);
		CitShell shell = ExampleScene.Child<CitShell>(spawner);
		GameObject used = GameObject.FindGameObjectsWithTag("CitSpawnUsed").Single();
		Assert.Same(used, shell.spawnPoint);
		Assert.Equal(used.transform.position, shell.transform.position);
		// One spawn point is now tagged used and holds the shell; one stays free.
		Assert.Single(GameObject.FindGameObjectsWithTag("CitSpawn"));
	}

	[Fact]
	public void AtTheCapTheNextCheckWaitsTwiceTheRate()
	{
		CitSpawnController spawner = ExampleScene.Spawner(1, 1);
		// After the shell is destroyed none returns by 2.8 s of scene time, and one has by 3.2 s.
		Engine.Run(1.5f);
		Assert.Equal(1, spawner.transform.childCount);
		Object.Destroy(ExampleScene.Child<CitShell>(spawner).gameObject);
		Engine.Run(1.3f);
		Assert.Equal(0, spawner.transform.childCount);
		Engine.Run(0.4f);
		Assert.Equal(1, spawner.transform.childCount);
	}

	[Fact]
	public void BoneIgnoresItsWorkersController()
	{
		CitAI worker = Worker(Vector3.zero);
		CitBone bone = worker.GetComponent<RagdollEnabler>().head.GetComponent<CitBone>();
		Engine.Run(0.05f);
		bone.IgnoreControllerAgain();
		Assert.True(Physics.GetIgnoreCollision(worker.GetComponent<CharacterController>(), bone.collider));
		Assert.Same(worker, bone.citInfo);
	}

	[Fact]
	public void RagdollAddsBodiesAndHingesToItsPartsThenRemovesThem()
	{
		RagdollEnabler rag = Worker(Vector3.zero).GetComponent<RagdollEnabler>();
		// Every public GameObject field of RagdollEnabler counts as a part: eleven get a rigidbody
		// and ten a hinge, the lower left leg's hinge joining the upper left leg.
		GameObject[] parts = typeof(RagdollEnabler).GetFields().Where(f => f.FieldType == typeof(GameObject)).Select(f => (GameObject)f.GetValue(rag)).ToArray();
		rag.headMass = 3;
		rag.EnableRagdoll();
		Assert.Equal(11, parts.Count(p => p.rigidbody != null));
		Assert.Equal(3, rag.head.rigidbody.mass);
		Assert.Equal(0.5f, rag.leftLegLower.rigidbody.mass);
		Assert.Equal(10, parts.Count(p => p.GetComponent<HingeJoint>() != null));
		Assert.Same(rag.leftLegUpper.rigidbody, rag.leftLegLower.GetComponent<HingeJoint>().connectedBody);
		rag.DisableRagdoll(null);
		// Unity removes destroyed components at the end of the frame, so the check waits one step.
		Engine.Run(0.02f);
		Assert.All(parts, p => Assert.True(p.rigidbody == null && p.GetComponent<HingeJoint>() == null));
	}

	[Fact]
	public void JointsAreLimitedAndTheHeadTakesTheHeadLimit()
	{
		RagdollEnabler rag = Worker(Vector3.zero).GetComponent<RagdollEnabler>();
		// Only the head takes headAngleLimit; the chest keeps 20.
		rag.headAngleLimit = 35;
		rag.EnableRagdoll();
		Assert.Equal(35, rag.head.GetComponent<HingeJoint>().limits.max);
		Assert.Equal(20, rag.chest.GetComponent<HingeJoint>().limits.max);
		Assert.True(rag.head.GetComponent<HingeJoint>().useLimits && rag.leftLegLower.GetComponent<HingeJoint>().useLimits);
	}

	[Fact]
	public void StationTagsSayWhetherItCharges()
	{
		ChargeStation station = ExampleScene.Make("Station", null, Vector3.zero).AddComponent<ChargeStation>();
		station.SetCharging();
		Assert.Equal("ChargeStationUsed", station.tag);
		station.SetNotCharging();
		Assert.Equal("ChargeStationNotUsed", station.tag);
	}

	[Fact]
	public void FreeRechargerIsTaggedRechargerAgain()
	{
		Recharger free = ExampleScene.Make("Free", null, Vector3.zero).AddComponent<Recharger>();
		Recharger busy = ExampleScene.Make("Busy", null, Vector3.zero).AddComponent<Recharger>();
		busy.inUse = true;
		free.tag = busy.tag = "RechargerUsed";
		// One frame lets the free recharger drop its used tag; the one marked inUse keeps it.
		Engine.Run(0.05f);
		Assert.Equal("Recharger", free.tag);
		Assert.Equal("RechargerUsed", busy.tag);
	}

	[Fact]
	public void HubScalesAndRaisesItsMeterByCharge()
	{
		SectorManager manager = ExampleScene.Sectors();
		// Turned off, the manager cannot overwrite the hub's charge; 25000 gives the meter a
		// height of 25 at y 25, one unit per 1000.
		manager.enabled = false;
		SectorHub hub = manager.sector2;
		hub.sectorCharge = 25000;
		Engine.Run(0.05f);
		Assert.Equal(25, hub.sectorMeter.transform.localScale.y, 3);
		Assert.Equal(25, hub.sectorMeter.transform.position.y, 3);
	}

	[Fact]
	public void ManagerSumsStationsPerSectorClampedToTheHubMaximum()
	{
		SectorManager manager = ExampleScene.Sectors();
		ChargeTower tower = ExampleScene.Tower();
		tower.ActivateTower();
		ChargeStation[] stations = Children<ChargeStation>(tower);
		stations[0].SetCharging();
		stations[1].charge = 60000;
		// The two free sector-3 stations of 700 add up to 1400; the sector-4 one is left untagged
		// and adds nothing, and sector 5 has no hub here.
		foreach (int sector in new[] { 3, 3, 5, 4 }) {
			ChargeStation extra = ExampleScene.Make("Station", null, Vector3.zero).AddComponent<ChargeStation>();
			extra.sectorNumber = sector;
			extra.charge = 700;
			if (sector != 4)
				extra.SetNotCharging();
		}
		Engine.Run(0.05f);
		// The 60000 station pushes sector 2 past its maximum, so it is held at 50000, also in
		// sector2Charge.
		Assert.Equal(new float[] { 1000, 50000, 1400, 0 }, new[] { manager.sector1.sectorCharge, manager.sector2.sectorCharge, manager.sector3.sectorCharge, manager.sector4.sectorCharge });
		Assert.Equal(50000, manager.sector2Charge);
	}
}
