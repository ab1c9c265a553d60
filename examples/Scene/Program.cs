// The host's part, as Unity plays it from a scene: builds one scene from the game's classes with
// their fields set as the scene sets them, registers the prefabs the scripts load, runs the engine
// stand-in's loop and prints what the scripts log, then a few lines of end state.
// Usage: dotnet run --project examples/Scene [seconds]
using System.Collections.Generic;
using System.Globalization;
using Pathfinding;
using UnityEngine;

public static class ExampleScene
{
	public static void Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 60;
		RegisterPrefabs();
		CitSpawnController spawner = Spawner(1, 4);
		ChargeTower tower = Tower();
		Make("Recharger1", null, new Vector3(5, 0, 10)).AddComponent<Recharger>().tag = "Recharger";
		Make("Recharger2", null, new Vector3(-5, 0, 10)).AddComponent<Recharger>().tag = "Recharger";
		SectorManager sectors = Sectors();
		RopeShot2 leftHand, rightHand;
		HydraMovement player = Player(out leftHand, out rightHand);
		RythmManager rhythm = Rhythm(tower, leftHand, rightHand);
		CollectableCounter counter = Collectables(3);
		AirShipAI ship = AirShip();
		Camera(player.transform);
		WheelMotor car = Car();
		Cart();
		Make("ResetCar", null, Vector3.zero).AddComponent<resetCar>().target = car.transform;
		MyComponent component = Make("MyComponent", null, Vector3.zero).AddComponent<MyComponent>();
		component.MyName = "Example";
		component.JustSomething = 7;
		Make("SetPrefTest", null, Vector3.zero).AddComponent<SetPrefTest>();
		Make("StandAloneDemo", null, Vector3.zero).AddComponent<StandAloneDemo>();

		// The host holds both controllers enabled with the left stick pushed forward.
		SixenseInput.GetController(SixenseHands.LEFT).Enabled = true;
		SixenseInput.GetController(SixenseHands.LEFT).JoystickY = 1;
		SixenseInput.GetController(SixenseHands.RIGHT).Enabled = true;

		// Once the structures have started, the node button links them.
		Engine.Run(1 / 60f);
		rhythm.StartCoroutine(rhythm.NodeButtonPress());
		Engine.Press("r");
		Engine.Run(1.5f);

		// The physics' part, once: a fast swing of the enabled swatter hits a shell half and a
		// collectable, and the other shell's joint breaks.
		PunchTrigger swatter = Child<PunchTrigger>(leftHand);
		swatter.swatterEnabled = true;
		Engine.Run(1 / 60f);
		swatter.transform.position += new Vector3(0, 0, 1);
		Engine.Run(1 / 60f);
		GameObject[] halves = GameObject.FindGameObjectsWithTag("CitShell");
		swatter.gameObject.SendMessage("OnTriggerEnter", halves[0].collider);
		swatter.gameObject.SendMessage("OnTriggerEnter", Child<CitShellCollectable>(counter).collider);
		halves[halves.Length - 1].SendMessage("OnJointBreak", 1000f);
		Engine.Run(seconds - 1.55f);

		Debug.Log("-- end state --");
		Debug.Log("source charge: " + tower.chargeSource.sourceCharge);
		Debug.Log("sector charges: " + sectors.sector1Charge + " " + sectors.sector2Charge + " " + sectors.sector3Charge + " " + sectors.sector4Charge);
		foreach (Transform child in spawner.transform)
			if (child.GetComponent<CitAI>() != null)
				Debug.Log("worker " + child.name + ": " + child.tag + ", station " + child.GetComponent<CitAI>().destinationStation);
		Debug.Log("airship target: " + ship.nextTarget.name);
		Debug.Log("player velocity: " + player.rigidbody.velocity);
		Debug.Log("collectables left: " + counter.collectablesRoot.transform.childCount + " of 3");
	}

	// A new object under parent (none for a root) at a world position.
	public static GameObject Make(string name, GameObject parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.position = position;
		return go;
	}

	// Makes an object under the component's for each named field and sets the field to it.
	public static GameObject[] Parts(Component component, params string[] fields)
	{
		GameObject[] parts = new GameObject[fields.Length];
		for (int i = 0; i < fields.Length; i++) {
			parts[i] = Make(fields[i], component.gameObject, component.transform.position + new Vector3(0, i * 0.2f, 0));
			component.GetType().GetField(fields[i]).SetValue(component, parts[i]);
		}
		return parts;
	}

	// The first child of the component's object that has a T.
	public static T Child<T>(Component parent) where T : Component
	{
		foreach (Transform child in parent.transform)
			if (child.GetComponent<T>() != null)
				return child.GetComponent<T>();
		return null;
	}

	// An audio source with a player of that many empty clips.
	public static AudioClipPlayer Sound(GameObject go, int clips)
	{
		AudioClipPlayer player = go.AddComponent<AudioClipPlayer>();
		player.audioSource = go.AddComponent<AudioSource>();
		player.audioClips = new AudioClip[clips];
		for (int i = 0; i < clips; i++)
			player.audioClips[i] = new AudioClip();
		return player;
	}

	// The prefabs the scripts load from Resources.
	public static void RegisterPrefabs()
	{
		GameObject cit = Make("Cit", null, Vector3.zero);
		cit.AddComponent<CharacterController>();
		cit.AddComponent<Seeker>();
		CitAI ai = cit.AddComponent<CitAI>();
		ai.chargeRate = 200;
		ai.citAnimator = cit.AddComponent<Animator>();
		ai.lossParticles = Make("LossParticles", cit, Vector3.zero).AddComponent<ParticleSystem>();
		RagdollEnabler rag = cit.AddComponent<RagdollEnabler>();
		foreach (GameObject part in Parts(rag, "head", "chest", "hip", "rightArmUpper", "rightArmLower", "leftArmUpper", "leftArmLower", "rightLegUpper", "rightLegLower", "leftLegUpper", "leftLegLower")) {
			part.AddComponent<Collider>();
			part.AddComponent<CitBone>().parentCit = cit;
		}
		ai.citHip = rag.hip;
		Engine.Register("Cit", cit);

		GameObject shell = Make("CitShell", null, Vector3.zero);
		CitShell shellInfo = shell.AddComponent<CitShell>();
		foreach (GameObject half in Parts(shellInfo, "rightShell", "leftShell")) {
			half.tag = "CitShell";
			half.AddComponent<Collider>();
			SubShell sub = half.AddComponent<SubShell>();
			sub.shellParent = shell;
			sub.shellParticles = half.AddComponent<ParticleSystem>();
		}
		shellInfo.rightShell.transform.position = new Vector3(0.5f, 0, 0);
		Engine.Register("CitShell", shell);

		GameObject node = Make("Node", null, Vector3.zero);
		node.AddComponent<RythmNode>();
		Engine.Register("Node", node);
		GameObject hose = Make("NodeHose", null, Vector3.zero);
		hose.AddComponent<Renderer>().materials = new Material[] { new Material(), new Material(), new Material() };
		hose.AddComponent<MegaHose>();
		Engine.Register("NodeHose", hose);
	}

	// Shells come every spawnRate seconds at the two points tagged "CitSpawn".
	public static CitSpawnController Spawner(float spawnRate, int maxCits)
	{
		CitSpawnController spawner = Make("CitSpawnController", null, Vector3.zero).AddComponent<CitSpawnController>();
		spawner.spawnRate = spawnRate;
		spawner.maxCits = maxCits;
		Make("CitSpawn1", null, new Vector3(10, 0, 0)).tag = "CitSpawn";
		Make("CitSpawn2", null, new Vector3(-10, 0, 0)).tag = "CitSpawn";
		return spawner;
	}

	// The tower holds the source, with stations of sectors 1 and 2 as its children, untagged until it
	// is activated.
	public static ChargeTower Tower()
	{
		GameObject go = Make("ChargeTower", null, Vector3.zero);
		ChargeTower tower = go.AddComponent<ChargeTower>();
		tower.chargeSource = go.AddComponent<ChargeSource>();
		for (int sector = 1; sector <= 2; sector++) {
			ChargeStation station = Make("ChargeStation" + sector, go, new Vector3(sector == 1 ? 3 : -3, 0, 0)).AddComponent<ChargeStation>();
			station.sectorNumber = sector;
			station.charge = 1000 * sector;
		}
		return tower;
	}

	public static SectorManager Sectors()
	{
		SectorManager manager = Make("SectorManager", null, Vector3.zero).AddComponent<SectorManager>();
		SectorHub[] hubs = new SectorHub[4];
		for (int i = 0; i < 4; i++) {
			hubs[i] = Make("SectorHub" + (i + 1), manager.gameObject, new Vector3(10 * i, 0, 30)).AddComponent<SectorHub>();
			hubs[i].sectorMeter = Make("SectorMeter" + (i + 1), hubs[i].gameObject, new Vector3(10 * i, 0, 30));
		}
		manager.sector1 = hubs[0];
		manager.sector2 = hubs[1];
		manager.sector3 = hubs[2];
		manager.sector4 = hubs[3];
		return manager;
	}

	// The player's body on two grounded wheels; the hands are its children, each with a swatter.
	public static HydraMovement Player(out RopeShot2 leftHand, out RopeShot2 rightHand)
	{
		GameObject body = Make("Player", null, new Vector3(0, 1, -20));
		body.AddComponent<Rigidbody>();
		body.AddComponent<TextLoader>();
		HydraMovement move = body.AddComponent<HydraMovement>();
		Parts(move, "wheelAttachment", "leftWheelMesh", "rightWheelMesh");
		move.leftWheelCollider = Make("LeftWheel", body, body.transform.position).AddComponent<WheelCollider>();
		move.rightWheelCollider = Make("RightWheel", body, body.transform.position).AddComponent<WheelCollider>();
		move.leftWheelCollider.isGrounded = move.rightWheelCollider.isGrounded = true;
		move.audioClipPlayer = Sound(body, 2);
		move.mainMenu = body.AddComponent<CozMainMenu>();
		leftHand = Hand("LeftHand", body, -1);
		rightHand = Hand("RightHand", body, 1);
		return move;
	}

	private static RopeShot2 Hand(string name, GameObject body, float side)
	{
		GameObject hand = Make(name, body, body.transform.position + new Vector3(side, 1, 0));
		hand.AddComponent<Collider>();
		RopeShot2 rope = hand.AddComponent<RopeShot2>();
		rope.ropeShotAttach = Make(name + "RopeShotAttach", hand, hand.transform.position + new Vector3(side * 2, 0, 0));
		rope.ropeShotAttach.AddComponent<Collider>();
		PunchTrigger swatter = Make(name + "Swatter", hand, hand.transform.position + new Vector3(0, 0, 1)).AddComponent<PunchTrigger>();
		swatter.gameObject.AddComponent<Collider>().enabled = false;
		swatter.ropeAttacher = rope.ropeShotAttach;
		swatter.swatterParticles = swatter.gameObject.AddComponent<ParticleSystem>();
		swatter.audioClipPlayer = Sound(swatter.gameObject, 1);
		return rope;
	}

	// The manager and two structures: the source one, holding the source and its first distance,
	// and one with no source yet whose connectedTower is the tower; one hand attached to each.
	public static RythmManager Rhythm(ChargeTower tower, RopeShot2 leftHand, RopeShot2 rightHand)
	{
		RythmManager manager = Make("RythmManager", null, Vector3.zero).AddComponent<RythmManager>();
		manager.leftHand = leftHand;
		manager.rightHand = rightHand;
		RythmStructure source = Structure("SourceStructure", manager, new Vector3(5, 0, -10));
		Parts(source, "sourceNode");
		source.distanceList = new List<float> { 2 };
		source.chargeSource = tower.chargeSource;
		source.beatColor = Color.red;
		source.structureColor = Color.yellow;
		RythmStructure second = Structure("Structure", manager, new Vector3(-5, 0, -10));
		second.connectedTower = tower;
		rightHand.ropeAttachedToObject = source.gameObject;
		leftHand.ropeAttachedToObject = second.gameObject;
		return manager;
	}

	private static RythmStructure Structure(string name, RythmManager manager, Vector3 position)
	{
		GameObject go = Make(name, null, position);
		go.AddComponent<Renderer>();
		go.AddComponent<AudioSource>();
		RythmStructure structure = go.AddComponent<RythmStructure>();
		structure.rythmManager = manager;
		structure.audioClip = new AudioClip();
		Parts(structure, "flasher")[0].AddComponent<Renderer>();
		structure.flasherRotateRate = new Vector3(0, 1, 0);
		return structure;
	}

	// Pickups under one root that counts them.
	public static CollectableCounter Collectables(int count)
	{
		GameObject root = Make("Collectables", null, new Vector3(0, 1, -15));
		CollectableCounter counter = root.AddComponent<CollectableCounter>();
		counter.collectablesRoot = root;
		for (int i = 0; i < count; i++) {
			GameObject go = Make("CitShellCollectable" + i, root, new Vector3(2 * i, 1, -15));
			go.tag = "CitShellCollectable";
			go.AddComponent<Collider>();
			go.AddComponent<Rigidbody>();
			go.AddComponent<Renderer>();
			CitShellCollectable collectable = go.AddComponent<CitShellCollectable>();
			collectable.collectableParticles = go.AddComponent<ParticleSystem>();
			collectable.collectedParticles = go.AddComponent<ParticleSystem>();
			collectable.destroyedParticles = go.AddComponent<ParticleSystem>();
			collectable.collCounter = counter;
			collectable.audioClipPlayer = Sound(go, 4);
		}
		return counter;
	}

	public static AirShipAI AirShip()
	{
		GameObject go = Make("AirShip", null, new Vector3(0, 30, 0));
		go.AddComponent<Seeker>();
		go.AddComponent<CharacterController>();
		AirShipAI ship = go.AddComponent<AirShipAI>();
		ship.speed = 10;
		ship.targets = new GameObject[3];
		for (int i = 0; i < 3; i++)
			ship.targets[i] = Make("AirShipTarget" + i, null, new Vector3(40 * Mathf.Cos(i * 2 * Mathf.PI / 3), 30, 40 * Mathf.Sin(i * 2 * Mathf.PI / 3)));
		ship.nextTarget = ship.targets[0];
		return ship;
	}

	// A camera circling the target, with the frame counter's GUIText.
	public static HUDFPS Camera(Transform target)
	{
		GameObject go = Make("Camera", null, new Vector3(0, 10, -10));
		go.AddComponent<GUIText>();
		go.AddComponent<CamRotate>().target = target;
		return go.AddComponent<HUDFPS>();
	}

	// A four-wheel car on grounded wheels, with its centre of mass set.
	public static WheelMotor Car()
	{
		GameObject go = Make("Car", null, new Vector3(20, 1, -20));
		go.AddComponent<Rigidbody>();
		go.AddComponent<CenterOfMass>().centerOfMass = new Vector3(0, -1, 0);
		WheelMotor motor = go.AddComponent<WheelMotor>();
		Parts(motor, "rearLeftWheelMesh", "rearRightWheelMesh", "frontRightWheelMesh", "frontLeftWheelMeshL");
		foreach (GameObject wheel in Parts(motor, "leftWheelEmpty", "rightWheelEmpty", "frontLeftWheelEmpty", "frontRightWheelEmpty"))
			wheel.AddComponent<WheelCollider>().isGrounded = true;
		return motor;
	}

	// A cart on the same controllers, its own body.
	public static PlayerMotor Cart()
	{
		GameObject go = Make("Cart", null, new Vector3(-20, 1, -20));
		go.AddComponent<Rigidbody>();
		PlayerMotor motor = go.AddComponent<PlayerMotor>();
		motor.body = go;
		Parts(motor, "rearLeftWheelMesh", "rearRightWheelMesh", "frontRightWheelMesh", "frontLeftWheelMesh");
		foreach (GameObject wheel in Parts(motor, "leftWheelEmpty", "rightWheelEmpty", "frontLeftWheelEmpty", "frontRightWheelEmpty"))
			wheel.AddComponent<WheelCollider>().isGrounded = true;
		return motor;
	}
}
