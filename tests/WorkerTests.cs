/*
 * Checks worker behaviour: finding and charging at tower stations, which state wins each step,
 * recovering from ragdoll and roping, going to rechargers when spent, getting unstuck, respawning
 * and taking paths. Most tests activate a tower so its stations are open, place workers and run
 * the scene by seconds or by 0.02 s steps.
 */
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using Xunit;

public class WorkerTests : SceneTest
{
	[Fact]
	public void WorkerWalksToTheNearestOpenedStationAndChargesTheSource()
	{
		ChargeTower tower = ExampleScene.Tower();
		tower.ActivateTower();
		CitAI worker = Worker(new Vector3(10, 4, 0));
		// A waiting worker finds a station by itself; within 5 s it charges at ChargeStation1,
		// passing charge into the tower's source.
		worker.waiting = true;
		Engine.Run(5);
		Assert.Equal("ChargeStation1", worker.destinationStation.name);
		Assert.Equal("ChargeStationUsed", worker.destinationStation.tag);
		Assert.True(worker.reachedDestination);
		Assert.True(worker.citAnimator.GetBool("Charging"));
		Assert.True(tower.chargeSource.sourceCharge > 0);
		Assert.True(worker.availableCharge < worker.maxAvailableCharge);
	}

	[Fact]
	public void AttackedBeatsRespawningBeatsRopedBeatsDisabledBeatsWaiting()
	{
		CitAI worker = Worker(Vector3.zero);
		worker.attacker = new GameObject("Bummer");
		worker.attackerInfo = worker.attacker.AddComponent<BummerAI>();
		worker.attackerInfo.destinationCit = worker.gameObject;
		worker.spawnPoint = new GameObject("Spawn");
		// With every state set, each step shows which wins: attack, then respawn, then roping,
		// then being down, with waiting last.
		worker.underAttack = worker.respawning = worker.roped = worker.disabled = worker.waiting = true;
		Steps(1);
		Assert.True(worker.citAnimator.GetBool("Attacked"));
		Assert.True(worker.respawning);

		worker.underAttack = false;
		// Once the attack ends, respawn finishes in one step: the flag clears, the spawn point is
		// freed and the collider turns on.
		Steps(1);
		Assert.False(worker.respawning);
		Assert.Equal("CitSpawn", worker.spawnPoint.tag);
		Assert.True(worker.collider.enabled);

		Steps(1);
		Assert.False(worker.collider.enabled);
		Assert.Equal("CitRoped", worker.tag);

		worker.roped = false;
		worker.waiting = true;
		// With roping gone the disabled branch starts recovery, so the waiting branch never logs.
		Steps(1);
		Assert.True(worker.recovering);
		Assert.DoesNotContain("Cit Done Waiting", log.ToString());
	}

	[Fact]
	public void DisabledWorkerRecoversAfterFifteenSecondsThenWaitsTwo()
	{
		CitAI worker = Worker(Vector3.zero);
		worker.DisableCit();
		Assert.True(worker.GetComponent<RagdollEnabler>().ragdollEnabled);
		// After 15 s the worker is still down but recovering; two steps later ragdoll, FixedJoint
		// and rigidbody are gone and it stands at y 4.
		Engine.Run(15, 0.02f);
		Assert.True(worker.disabled && worker.recovering);
		Steps(2);
		Assert.False(worker.disabled);
		Assert.False(worker.GetComponent<RagdollEnabler>().ragdollEnabled);
		Assert.True(worker.GetComponent<FixedJoint>() == null && worker.rigidbody == null);
		Assert.Equal("Cit", worker.tag);
		Assert.Equal(4, worker.transform.position.y, 3);
		// It then waits about 2 s: no log at 1.9 s, the log by 2.1 s.
		Engine.Run(1.9f, 0.02f);
		Assert.DoesNotContain("Cit Done Waiting", log.ToString());
		Steps(10);
		Assert.Contains("Cit Done Waiting", log.ToString());
	}

	[Fact]
	public void RopedWorkerComesDownAfterRecoveringAndChargesAgain()
	{
		ChargeTower tower = ExampleScene.Tower();
		tower.ActivateTower();
		CitAI worker = Worker(new Vector3(12, 0, 6));
		worker.waiting = true;
		Engine.Run(6);
		float charged = tower.chargeSource.sourceCharge;
		Assert.True(charged > 0);
		worker.roped = true;
		// After a second on the rope and 30 s free, it is back below y 1.5, at a station, adding
		// charge.
		Engine.Run(1);
		worker.roped = false;
		Engine.Run(30);
		Assert.True(worker.transform.position.y < 1.5f);
		Assert.True(worker.reachedDestination);
		Assert.True(tower.chargeSource.sourceCharge > charged);
	}

	[Fact]
	public void SpentWorkerDancesAtItsRechargerThenGoesBackToAStation()
	{
		List<CitAI> workers = new List<CitAI>();
		// Thirty-six towers 100 units apart, each with one station and one recharger; 1 charge at
		// rate 10 is spent almost at once.
		for (int i = 0; i < 36; i++) {
			Vector3 at = new Vector3(100 * i, 0, 0);
			ChargeTower tower = ExampleScene.Make("Tower", null, at).AddComponent<ChargeTower>();
			tower.chargeSource = tower.gameObject.AddComponent<ChargeSource>();
			ExampleScene.Make("Station", tower.gameObject, at + new Vector3(1, 0, 0)).AddComponent<ChargeStation>().SetNotCharging();
			ExampleScene.Make("Recharger", null, at + new Vector3(0, 0, 6)).AddComponent<Recharger>().tag = "Recharger";
			CitAI worker = Worker(at);
			worker.waiting = true;
			worker.availableCharge = 1;
			worker.chargeRate = 10;
			workers.Add(worker);
		}
		Engine.Run(5);
		Assert.All(workers, w => Assert.Equal("RechargerUsed", w.destinationStation.tag));
		// Each worker plays exactly one of Dancing1 to Dancing3, and across 36 workers all three
		// appear.
		int[] dances = workers.Select(w => Enumerable.Range(1, 3).Single(d => w.citAnimator.GetBool("Dancing" + d))).Distinct().OrderBy(d => d).ToArray();
		Assert.Equal(new[] { 1, 2, 3 }, dances);
		// At most 500 steps, until the first worker heads back; walking there, its station has no
		// connected worker yet.
		for (int step = 0; step < 500 && workers[0].destinationStation.name != "Station"; step++)
			Steps(1);
		Assert.Equal("Station", workers[0].destinationStation.name);
		Assert.True(workers[0].citAnimator.GetBool("Walking"));
		Assert.Null(workers[0].destinationStation.GetComponent<ChargeStation>().connectedCit);
		Engine.Run(8);
		Assert.All(workers, w => Assert.Equal("Station", w.destinationStation.name));
		// Eight seconds later all charge at stations with over 2900 charge, and every recharger is
		// released.
		Assert.All(workers, w => Assert.True(w.availableCharge > 2900 && w.citAnimator.GetBool("Charging")));
		Assert.Empty(GameObject.FindGameObjectsWithTag("RechargerUsed"));
	}

	[Fact]
	public void SpentWorkersTakeTurnsAtTheOneRecharger()
	{
		ExampleScene.Tower().ActivateTower();
		GameObject recharger = ExampleScene.Make("Recharger", null, new Vector3(0, 0, 10));
		// Two empty workers share one recharger, rate 150, maximum 400, over 1500 steps or 30 s.
		recharger.AddComponent<Recharger>().rechargeRate = 150;
		recharger.tag = "Recharger";
		CitAI[] workers = { Worker(new Vector3(8, 0, 5)), Worker(new Vector3(-8, 0, 5)) };
		foreach (CitAI w in workers) {
			w.waiting = true;
			w.availableCharge = 0;
			w.maxAvailableCharge = 400;
		}
		HashSet<CitAI> danced = new HashSet<CitAI>();
		for (int step = 0; step < 1500; step++) {
			Steps(1);
			CitAI[] dancing = workers.Where(w => w.destinationStation == recharger && Enumerable.Range(1, 3).Any(d => w.citAnimator.GetBool("Dancing" + d))).ToArray();
			// No two workers dance at the recharger in one step, and nothing else is ever tagged
			// Recharger.
			Assert.True(dancing.Length < 2);
			danced.UnionWith(dancing);
			Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Recharger"), g => g != recharger);
			// Roping the one that has recharged leaves the other its recharger.
			if (danced.Count == 2 && dancing.Length == 1) {
				Assert.Equal("RechargerUsed", recharger.tag);
				workers.Single(w => w != dancing[0]).roped = true;
			}
		}
		Assert.Equal(2, danced.Count);
		// An exception from the scripts would show in the captured log.
		Assert.DoesNotContain("Exception", log.ToString());
	}

	[Fact]
	public void SpentWorkerRopedOnItsWayToARechargerLeavesTheStationsAloneAndGoesToARechargerAgain()
	{
		ChargeTower tower = ExampleScene.Tower();
		tower.ActivateTower();
		GameObject recharger = ExampleScene.Make("Recharger", null, new Vector3(0, 0, 30));
		recharger.AddComponent<Recharger>();
		recharger.tag = "Recharger";
		CitAI spent = Worker(new Vector3(3, 0, 1));
		spent.waiting = true;
		// With 0.5 charge at rate 1 this worker soon needs a recharger; a second worker then takes
		// the first station.
		spent.availableCharge = 0.5f;
		spent.chargeRate = 1;
		Engine.Run(3);
		ChargeStation left = ExampleScene.Child<ChargeStation>(tower);
		CitAI other = Worker(new Vector3(4, 0, 1));
		other.waiting = true;
		other.chargeRate = 1;
		Engine.Run(3);
		Assert.Same(left.gameObject, other.destinationStation);
		spent.roped = true;
		Engine.Run(1);
		spent.roped = false;
		// Roping the spent worker leaves that station used and connected to the other.
		Assert.Equal("ChargeStationUsed", left.tag);
		Assert.Same(other.gameObject, left.connectedCit);
		Engine.Run(20);
		// Twenty seconds on, the spent worker heads for the recharger, the only object tagged
		// RechargerUsed.
		Assert.Same(recharger, spent.destinationStation);
		Assert.Equal(new[] { recharger }, GameObject.FindGameObjectsWithTag("RechargerUsed"));
	}

	[Fact]
	public void FailedPathIsDroppedAndThePreviousKept()
	{
		CitAI worker = Worker(Vector3.zero);
		AirShipAI ship = ExampleScene.AirShip();
		Path good = new Path();
		Path bad = new Path();
		// A path flagged as an error is ignored by workers and airships alike, which keep the last
		// good one.
		bad.error = true;
		worker.OnPathComplete(good);
		worker.OnPathComplete(bad);
		ship.OnPathComplete(good);
		ship.OnPathComplete(bad);
		Assert.Same(good, worker.path);
		Assert.Same(good, ship.path);
	}

	[Fact]
	public void WorkerThatCannotMoveIsBlownClearAfterThirtySteps()
	{
		ExampleScene.Tower().ActivateTower();
		CitAI worker = Worker(new Vector3(10, 0, 0));
		worker.speed = 0;
		worker.waiting = true;
		// With speed 0 the worker cannot move; on step 32, not 31, it logs Cit Stuck, goes down
		// and is thrown upward.
		Steps(31);
		Assert.DoesNotContain("Cit Stuck", log.ToString());
		Steps(1);
		Assert.Contains("Cit Stuck", log.ToString());
		Assert.True(worker.disabled);
		Assert.True(worker.rigidbody.velocity.y > 0);
	}

	[Fact]
	public void RespawnMovesToAFreeSpawnPointAndLetsGoOfStationAndAttacker()
	{
		ExampleScene.Spawner(10, 4);
		ChargeTower tower = ExampleScene.Tower();
		tower.ActivateTower();
		CitAI worker = Worker(new Vector3(3, 4, 0));
		worker.FindChargingStation();
		GameObject station = worker.destinationStation;
		worker.attacker = new GameObject("Bummer");
		BummerAI bummer = worker.attacker.AddComponent<BummerAI>();
		bummer.destinationCit = worker.gameObject;
		// Respawn puts the worker on a free spawn point, now tagged used, releases the BummerAI to
		// waiting and frees the station it claimed.
		worker.Respawn();
		Assert.Equal("CitSpawnUsed", worker.spawnPoint.tag);
		Assert.Equal(worker.spawnPoint.transform.position, worker.transform.position);
		Assert.Equal("CitSpawning", worker.tag);
		Assert.True(worker.respawning);
		Assert.True(bummer.destinationCit == null && bummer.waiting);
		Assert.Null(worker.destinationStation);
		Assert.Equal("ChargeStationNotUsed", station.tag);
	}

	[Fact]
	public void NeedySearchTakesTheNearestFreeStationUnderHalfCharge()
	{
		ChargeTower tower = ExampleScene.Tower();
		tower.ActivateTower();
		ChargeStation[] stations = Children<ChargeStation>(tower);
		// The 600 station is passed over and the 400 one claimed; the second worker finds none it
		// may take.
		stations[0].charge = 600;
		stations[1].charge = 400;
		CitAI worker = Worker(new Vector3(10, 4, 0));
		worker.FindNeedyChargingStation();
		Assert.Same(stations[1].gameObject, worker.destinationStation);
		Assert.Equal("ChargeStationUsed", stations[1].tag);
		Assert.True(stations[1].inUse);
		CitAI other = Worker(new Vector3(10, 4, 0));
		other.FindNeedyChargingStation();
		Assert.Null(other.destinationStation);
	}

	[Fact]
	public void CitWaitHoldsTheWorkerIdleForItsTime()
	{
		CitAI worker = Worker(Vector3.zero);
		// StartCoroutine runs CitWait to its first yield at once, so waiting and idling hold
		// before time passes; the wait ends between 0.9 s and 1.1 s.
		worker.StartCoroutine(worker.CitWait(1));
		Assert.True(worker.waiting);
		Assert.True(worker.citAnimator.GetBool("Idling"));
		Engine.Run(0.9f);
		Assert.True(worker.waiting);
		Engine.Run(0.2f);
		Assert.False(worker.waiting);
	}
}
