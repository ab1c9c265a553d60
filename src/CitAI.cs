/*
 * Runs one worker cit as a state machine stepped in FixedUpdate. The cit reserves the nearest free
 * charge station, walks there along a path from the Pathfinding Seeker and pours its own charge
 * into the station's tower. When its charge runs out it reserves a recharger, dances while
 * refilling, and then looks for a station again. Stations and rechargers are claimed by changing
 * their tags, which hides them from other cits' searches, and by setting inUse on their
 * components. FixedUpdate checks states in a fixed priority (under attack, respawning, roped,
 * disabled, finished waiting), and each of the first four ends the step.
 */
using UnityEngine;
using System.Collections;
using Pathfinding;

public class CitAI : MonoBehaviour {
    /// <summary>
    /// Current target, either a charge station or a recharger depending on recharging.
    /// FindChargingStation, FindNeedyChargingStation and FindRecharger all write it, and set it to
    /// null when they find nothing.
    /// </summary>
    public GameObject destinationStation;
    /// <summary>
    /// Recharger just left, kept so its tag can be set back to Recharger after the next station
    /// search overwrites destinationStation.
    /// </summary>
    private GameObject lastRecharger;
    private ChargeStation destinationStationInfo;
    private Recharger rechargerInfo;
    /// <summary>
    /// Charge moved from the cit into the tower per second while charging. At 0.1, a full 3000
    /// takes 30000 seconds to drain.
    /// </summary>
    public float chargeRate = 0.1f;
    private Seeker seeker;
    private CharacterController controller;
    private Vector3 lastCitPosition = Vector3.zero;
    private bool atDestination;
    public Vector3 attackerPosition = Vector3.zero;
    /// <summary>
    /// End time compared with nowTime, shared by the waiting branch and the disabled-recovery
    /// branch of FixedUpdate.
    /// </summary>
    public float waitUntil;
    public bool waiting;
    /// <summary>
    /// True from running empty until the recharger has refilled availableCharge. On arrival it
    /// selects the refill branch over the charging branch.
    /// </summary>
    private bool recharging;
    /// <summary>
    /// Drained into stations while charging and refilled at rechargers. At zero or below, the cit
    /// goes looking for a recharger.
    /// </summary>
    public float availableCharge = 3000f;
    public float maxAvailableCharge = 3000f;
    public bool underAttack;
    public float healthMax = 100f;
    public float health = 100f;
    /// <summary>
    /// Used as the minimum gap in seconds between repath requests.
    /// </summary>
    public float stuckCheckTime = 4; //seconds
    /// <summary>
    /// Overwritten each step with the squared distance to destinationStation, not the plain
    /// distance.
    /// </summary>
    public float distanceToTarget = 10;
    /// <summary>
    /// Compared against a squared distance, so 2 means arriving within about 1.41 units.
    /// </summary>
    public float reachedTargetDistance = 2f;
    public GameObject attacker;
    public bool reachedDestination;
    private float stuckCheck;
    public ParticleSystem lossParticles;
    public bool roped;
    public bool disabled;
    /// <summary>
    /// Set on the first disabled step to start the 15 second timer. If a caller presets it to true,
    /// the caller's own waitUntil is used instead.
    /// </summary>
    public bool recovering;
    private float spawnRecoveryTime = 15f;
    public BummerAI attackerInfo;
    public bool respawning;
    public GameObject spawnPoint;
    public Animator citAnimator;
    /// <summary>
    /// Name of the last state passed to UpdateAnimation. Callers compare against it so the animator
    /// bools are not reset every step.
    /// </summary>
    private string lastAnim = string.Empty;
    /// <summary>
    /// 0 means no dance has been picked for the current recharger visit; 1 to 3 select Dancing1 to
    /// Dancing3.
    /// </summary>
    private int danceNumber;
    public GameObject citHip;
    /// <summary>
    /// Seconds to idle before searching again when no station is free.
    /// </summary>
    public float stationCheckTime = 30f;
    private float nextRepath;
    private int stuckCount;
    /// <summary>
    /// Tower source being fed. It stays null until the first step at the station, which fetches it
    /// instead of transferring charge.
    /// </summary>
    private ChargeSource chargeSource;
    /// <summary>
    /// Time.time captured at the start of each FixedUpdate. EnableCit also reads it, so there it
    /// holds the last step's time.
    /// </summary>
    private float nowTime;
	public float speed = 100;
	/// <summary>
	/// Distance in units at which the current waypoint counts as passed.
	/// </summary>
	public float nextWaypointDistance = 4;
	public Path path;
	private int currentWaypoint;

	public void Start () {
        seeker = GetComponent<Seeker>();
        controller = GetComponent<CharacterController>();
        // Layer collision ignoring is a global physics setting, so it affects every object on
        // layers 12 and 13, not only this cit.
        Physics.IgnoreLayerCollision(12, 13, true);
        lossParticles.Stop();
	}

	/// <summary>
	/// Callback given to every seeker.StartPath call. A failed path is dropped and any previous
	/// path stays in use; a good path restarts at waypoint 0.
	/// </summary>
	public void OnPathComplete (Path p) {
		if (!p.error) {
			path = p;
			currentWaypoint = 0;
		}
	}

    /// <summary>
    /// Clears all seven animator bools and then sets one. If anim is not one of those names, none
    /// of the seven stays on.
    /// </summary>
    private void UpdateAnimation(string anim)
    {
        citAnimator.SetBool("Attacked", false);
        citAnimator.SetBool("Charging", false);
        citAnimator.SetBool("Idling", false);
        citAnimator.SetBool("Walking", false);
        citAnimator.SetBool("Dancing1", false);
        citAnimator.SetBool("Dancing2", false);
        citAnimator.SetBool("Dancing3", false);
        citAnimator.SetBool(anim, true);
    }

    /// <summary>
    /// Reserves the nearest free station holding less than half its chargeMax. With chargeMax 100,
    /// a charge of 49 qualifies and 50 does not.
    /// </summary>
    public void FindNeedyChargingStation()
    {
        GameObject[] stations = GameObject.FindGameObjectsWithTag("ChargeStationNotUsed");
        GameObject bestTarget = null;
        float closestDistanceSqr = Mathf.Infinity;
        Vector3 currentPosition = transform.position;
        print("Cit looking for needy station");
        if (stations.Length > 0)
        {
            foreach (GameObject potentialTarget in stations)
            {
                Vector3 directionToTarget = potentialTarget.transform.position - currentPosition;
                float dSqrToTarget = directionToTarget.sqrMagnitude;
                ChargeStation potentialTargetInfo = potentialTarget.GetComponent<ChargeStation>();
                // The closest distance only updates on a qualifying station, so a nearer full
                // station never hides a farther needy one. Squared distances keep the same order
                // as real ones without a square root.
                if (dSqrToTarget < closestDistanceSqr && potentialTargetInfo.charge < potentialTargetInfo.chargeMax / 2)
                {
                    bestTarget = potentialTarget;
                    closestDistanceSqr = dSqrToTarget;
                }
            }
        }
        if (bestTarget != null)
        {
            destinationStation = bestTarget;
            // The tag change is the reservation: other cits search by ChargeStationNotUsed, so
            // they no longer see this station.
            bestTarget.tag = "ChargeStationUsed";
            destinationStationInfo = bestTarget.GetComponent<ChargeStation>();
            destinationStationInfo.inUse = true;
        }
        else
        {
            destinationStation = null;
        }
    }

    /// <summary>
    /// Coroutine that idles the cit for waitTime seconds by holding waiting true. It must be run
    /// with StartCoroutine, and it leaves waitUntil untouched.
    /// </summary>
    public IEnumerator CitWait(float waitTime)
    {
        waiting = true; //don't do other if/thens
        if (lastAnim != "Idling")
        {
            UpdateAnimation("Idling");
            lastAnim = "Idling";
        }
        WaitForSeconds wait = new WaitForSeconds(waitTime);
        yield return wait;
        waiting = false;
    }

    //find a charging station
    public void FindChargingStation()
    {
        // Same search as FindNeedyChargingStation without the charge filter, so it reserves
        // whichever free station is nearest, whatever its charge.
        GameObject[] stations = GameObject.FindGameObjectsWithTag("ChargeStationNotUsed");
        GameObject bestTarget = null;
        float closestDistanceSqr = Mathf.Infinity;
        Vector3 currentPosition = transform.position;
        print("Cit looking for station");

        if (stations.Length > 0)
        {
            foreach (GameObject potentialTarget in stations)
            {
                Vector3 directionToTarget = potentialTarget.transform.position - currentPosition;
                float dSqrToTarget = directionToTarget.sqrMagnitude;
                ChargeStation potentialTargetInfo = potentialTarget.GetComponent<ChargeStation>();
                if (dSqrToTarget < closestDistanceSqr)
                {
                    bestTarget = potentialTarget;
                    closestDistanceSqr = dSqrToTarget;
                }
            }
        }
        else
        {
            destinationStation = null;
        }

        if (bestTarget != null)
        {
            destinationStation = bestTarget;
            bestTarget.tag = "ChargeStationUsed";
            destinationStationInfo = bestTarget.GetComponent<ChargeStation>();
            destinationStationInfo.inUse = true;
        }
        else
        {
            destinationStation = null;
        }
    }

    //find a charger
    public void FindRecharger()
    {
        // Rechargers are reserved by tag just like stations. The chosen one replaces
        // destinationStation, so FixedUpdate walks to it with the same code.
        GameObject[] chargers = GameObject.FindGameObjectsWithTag("Recharger");
        GameObject bestTarget = null;
        float closestDistanceSqr = Mathf.Infinity;
        Vector3 currentPosition = transform.position;
        if (chargers.Length > 0)
        {
            foreach (GameObject potentialTarget in chargers)
            {
                Vector3 directionToTarget = potentialTarget.transform.position - currentPosition;
                float dSqrToTarget = directionToTarget.sqrMagnitude;
                if (dSqrToTarget < closestDistanceSqr)
                {
                    bestTarget = potentialTarget;
                    closestDistanceSqr = dSqrToTarget;
                    print("looking");
                }
            }
        }

        if (bestTarget != null)
        {
            destinationStation = bestTarget;
            bestTarget.tag = "RechargerUsed";
            rechargerInfo = bestTarget.GetComponent<Recharger>();
            rechargerInfo.inUse = true;
        }
        else
        {
            destinationStation = null;
        }
    }

    //respawn
    public void Respawn()
    {
        print("Cit Respawing");
        // Picks uniformly among free spawn points (integer Random.Range excludes spawns.Length)
        // and tags the chosen one as used. FixedUpdate sets the tag back to CitSpawn once the cit
        // is roped.
        GameObject[] spawns = GameObject.FindGameObjectsWithTag("CitSpawn");
        spawnPoint = spawns[Random.Range(0, spawns.Length)];
        spawnPoint.tag = "CitSpawnUsed";
        this.transform.position = spawnPoint.transform.position;
        respawning = true; //continue moving until 'roped', prevents being stuck
        gameObject.tag = "CitSpawning"; //prevents collision issues

        waiting = false;
        recharging = false;
        lossParticles.Stop();
        underAttack = false;
        reachedDestination = false;

        //if attacking a bummer, clear its destination & look for a new one
        if (attacker != null)
        {
            BummerAI attackerInfo = attacker.GetComponent<BummerAI>();
            attackerInfo.attacking = false;
            attackerInfo.destinationCit = null;
            attackerInfo.waiting = true;
        }

        //clear charge references
        if (destinationStationInfo != null)
        {
            destinationStationInfo.inUse = false;
            destinationStation = null;
            // SetNotCharging is called while the reference still exists, because the next line
            // drops the only way to reach the station.
            destinationStationInfo.SetNotCharging();
            destinationStationInfo = null;
        }
        if (rechargerInfo != null)
        {
            rechargerInfo.inUse = false;
            destinationStation = null;
            rechargerInfo = null;
        }
    }

    //retreat after disabled normally
    public void DisableCit()
    {
        // Turns the cit into a ragdoll whose root follows the hip. The root collider goes off, the
        // cit releases its attacker and its charge targets, and a FixedJoint ties the root
        // Rigidbody to the hip Rigidbody.
        RagdollEnabler rag = gameObject.GetComponent<RagdollEnabler>();
        if (!rag.ragdollEnabled)
        {   //ragdoll the ant
            rag.EnableRagdoll();
        }

        // Start may not have run yet, as when CitShell disables a cit in the same frame it is
        // instantiated, so the controller is looked up here if missing.
        if (controller == null)
        {
            controller = GetComponent<CharacterController>();
        }
        controller.collider.enabled = false; //disable colliders so they don't clip with the station
        // Roped cits get CitRoped; all others get CitSpawning, which EnableCit later replaces with
        // Cit.
        if (roped)
        {
            gameObject.tag = "CitRoped";
        }
        else
        {
            gameObject.tag = "CitSpawning";
        }

        //if attacking a bummer, clear its destination & look for a new one
        if (attacker != null)
        {
            BummerAI attackerInfo = attacker.GetComponent<BummerAI>();
            attackerInfo.attacking = false;
            attackerInfo.destinationCit = null;
            attackerInfo.waiting = true;
        }

        //clear charge references
        if (destinationStationInfo != null)
        {
            destinationStationInfo.inUse = false;
            destinationStation = null;
            chargeSource = null;
            destinationStationInfo.connectedCit = null;
            destinationStationInfo.SetNotCharging();
            destinationStationInfo = null;
        }
        if (rechargerInfo != null)
        {
            rechargerInfo.inUse = false;
            destinationStation = null;
            rechargerInfo = null;
        }

        // A joint needs a Rigidbody on each end, so each is added only if missing. EnableCit later
        // destroys the joint and the root Rigidbody.
        if (gameObject.GetComponent<Rigidbody>() == null)
        {
            gameObject.AddComponent<Rigidbody>();
        }
        FixedJoint attachToBody = gameObject.AddComponent<FixedJoint>();
        if (citHip.GetComponent<Rigidbody>() == null)
        {
            citHip.AddComponent<Rigidbody>();
        }
        attachToBody.connectedBody = citHip.GetComponent<Rigidbody>();

        lossParticles.Stop();
        waiting = false;
        recharging = false;
        disabled = true;
        underAttack = false;
        reachedDestination = false;
        citAnimator.SetBool("Attacked", false);
        citAnimator.SetBool("Charging", false);
        citAnimator.SetBool("Idling", false);
        citAnimator.SetBool("Walking", false);
        citAnimator.SetBool("Dancing1", false);
        citAnimator.SetBool("Dancing2", false);
        citAnimator.SetBool("Dancing3", false);
        citAnimator.enabled = false;
    }

    //reenable cit after being off for a while
    public void EnableCit()
    {
        // Reverses DisableCit: collider and collisions come back on, the ragdoll goes off, the
        // joint and root Rigidbody are destroyed, and the animator is re-enabled.
        disabled = false;
        recovering = false;
        if (!controller.collider.enabled)
        {
            controller.collider.enabled = true;
        }
        controller.detectCollisions = true;
        RagdollEnabler rag = gameObject.GetComponent<RagdollEnabler>();
        if (rag.ragdollEnabled)
        {   //stop ragdolling the ant
            rag.DisableRagdoll(controller);
        }

        FixedJoint attachToBody = gameObject.GetComponent<FixedJoint>();
        Destroy(attachToBody);
        Destroy(rigidbody);
        citAnimator.enabled = true;

        if (lastAnim != "Idling")
        {
            UpdateAnimation("Idling");
            lastAnim = "Idling";
        }

        // Lifts the cit by four times its y scale (a scale of 0.5 lifts it 2 units) and resets its
        // rotation so it stands upright.
        transform.position = new Vector3(transform.position.x, transform.position.y + transform.localScale.y * 4, transform.position.z);
        transform.rotation = Quaternion.identity;
        gameObject.tag = "Cit";
        // Two-second pause before the waiting branch of FixedUpdate searches for a station.
        waiting = true;
        waitUntil = nowTime + 2;
        Physics.IgnoreLayerCollision(12, 13, true);
    }

	void FixedUpdate () {

        nowTime = Time.time; //track time
        
        //AI DEATH SPIRAL
        if (underAttack)
        {
            if (lastAnim != "Attacked")
            {
                UpdateAnimation("Attacked");
                lastAnim = "Attacked";
            }

            //if charging, stop charging
            if (chargeSource != null)
            {
                chargeSource = null;
                destinationStationInfo.connectedCit = null;
                destinationStationInfo.SetNotCharging();
            }
            
            //AI ROTATE TOWARD ATTACKER
            Vector3 attackerDir = Vector3.Normalize(attacker.transform.position - transform.position);
            // Only the loss particles are turned toward the attacker; targetRot is a copy, so the
            // cit's own rotation is unchanged.
            Quaternion targetRot = transform.rotation;
            targetRot.SetLookRotation(attackerDir);
            lossParticles.transform.rotation = targetRot;
            
            // The attacker has moved on to another target, so the worker lets go of its station or
            // recharger, idles for 4 seconds and then looks for a new station.
            if (attackerInfo.destinationCit != this.gameObject)
            {
                if (destinationStationInfo != null)
                {
                    destinationStationInfo.SetNotCharging();
                    destinationStationInfo = null;
                }
                if (rechargerInfo != null)
                {
                    rechargerInfo.inUse = false;
                    rechargerInfo = null;
                }
                recharging = false;
                waiting = true;
                waitUntil = nowTime + 4;
                underAttack = false;
                if (lastAnim != "Idling")
                {
                    UpdateAnimation("Idling");
                    lastAnim = "Idling";
                }
            }
            // Nothing else runs while under attack: no walking, charging or stuck check.
            return;
        }
        //cit is respawning ((((((((((((((((((((((((((((((((((((((((((((((((
        else if (respawning)
        {
            // Respawning ends only once roped is set; until then each step does nothing else.
            if (roped)
            {
                print("Roped from spawn point");
                respawning = false;
                // Frees the spawn point that Respawn reserved.
                spawnPoint.tag = "CitSpawn";
                gameObject.tag = "Cit";
            }
            return;
        }
        
        //cit is disabled xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx
        else if (roped)
        { //if cit is roped and the collider is still enabled
            // DisableCit turns the collider off, so it runs once per roping and later roped steps
            // just return.
            if (controller.collider.enabled)
            {
                DisableCit();
            }
            return;
        }

        else if (disabled && !roped)
        {
            // Trace: disabled at time 100 with recovering false sets waitUntil to 115, and
            // EnableCit runs on the first step after 115. A caller that presets recovering keeps
            // its own waitUntil.
            if (!recovering)
            {
                recovering = true;
                waitUntil = nowTime + spawnRecoveryTime;
            }
            else if (recovering && nowTime > waitUntil)
            {
                EnableCit();
            }
            return;
        }

        //looking for a new station after being done waiting xxxxxxxxxxxxxxx
        else if (waiting && nowTime > waitUntil)
        {
            print("Cit Done Waiting, Looking for another station");
            waiting = false;
            // When a wait ends, a station is reserved and pathed to. If none is free, the cit
            // idles for another stationCheckTime seconds.
            FindChargingStation();
            if (destinationStation == null)
            {
                waiting = true;
                waitUntil = nowTime + stationCheckTime;
                if (lastAnim != "Idling")
                {
                    UpdateAnimation("Idling");
                    lastAnim = "Idling";
                }
                return;
            }
            else
            {
                // Execution continues into the checks below in this same step. The new path takes
                // effect only once OnPathComplete stores it.
                seeker.StartPath(transform.position, destinationStation.transform.position, OnPathComplete);
                if (lastAnim != "Walking")
                {
                    UpdateAnimation("Walking");
                    lastAnim = "Walking";
                }
            }
        }

        // Until a first path arrives, nothing below runs, including the out-of-charge check.
        if (path == null)
        {
            //We have no path to move after yet
            return;
        }

        //check for charge level and find a recharging station if <= 0 xxxxxx
        if (!waiting && availableCharge <= 0 && !recharging)
        {
            print("Cit finding recharger");
            // Gives the station back; restoring its tag makes it visible to other cits' searches
            // again.
            if (destinationStation != null && destinationStation.tag == "ChargeStationUsed")
            {
                destinationStation.tag = "ChargeStationNotUsed";
                destinationStationInfo.charging = false;
            }
            // recharging is set first so this block runs once per empty battery. availableCharge
            // is clamped because charging can push it slightly below zero.
            recharging = true;
            availableCharge = 0;
            chargeSource = null;
            destinationStationInfo.connectedCit = null;
            destinationStationInfo.SetNotCharging();
            destinationStationInfo = null;
            FindRecharger();
            // No recharger is free, so recharging is cleared to let this block retry after a 10
            // second idle.
            if (destinationStation == null)
            {
                recharging = false;
                waiting = true;
                waitUntil = nowTime + 10;
                if (lastAnim != "Idling")
                {
                    UpdateAnimation("Idling");
                    lastAnim = "Idling";
                }
                return;
            }
            else
            {
                seeker.StartPath(transform.position, destinationStation.transform.position, OnPathComplete);
                if (lastAnim != "Walking")
                {
                    UpdateAnimation("Walking");
                    lastAnim = "Walking";
                }
            }
        }

        //calculate if at destination or not
        if (destinationStation != null)
        {
            // Rechecked every step, so a cit pushed out of range goes back to walking. With the
            // default reachedTargetDistance of 2, it arrives within about 1.41 units.
            Vector3 directionToDestination = destinationStation.transform.position - transform.position;
            distanceToTarget = directionToDestination.sqrMagnitude;
            if (distanceToTarget <= reachedTargetDistance)
            {
                reachedDestination = true;
            }
            else
            {
                reachedDestination = false;
            }
        }

        //if the cit is at the desired station and not waiting, charge xxxxxxxxxxxxxxx
        if (reachedDestination)
        {
            // Refill branch; recharging is true only while the target is a recharger.
            if (destinationStation != null && !waiting && recharging && !underAttack && !roped)
            {
                //recharge cit
                if (availableCharge < maxAvailableCharge && rechargerInfo != null)
                {
                    // Refills at the recharger's own rate. Any overshoot past maxAvailableCharge
                    // is removed when the else branch sets the value to the max.
                    availableCharge += rechargerInfo.rechargeRate * Time.deltaTime;
                    //if the ant has not been assigned a dance & is close enough to charge, select dance number
                    if (danceNumber == 0)
                    {
                        // Random.Range with ints excludes the upper bound, so 4 picks 1 to 3.
                        danceNumber = Random.Range(1, 4);

                        string anim = "Dancing" + danceNumber.ToString();
                        if (lastAnim != anim)
                        {
                            UpdateAnimation(anim);
                            lastAnim = anim;
                        }
                    }
                }
                else //if done recharging, look for new source
                {
                    // Refill done: the recharger is released and a station is reserved.
                    // lastRecharger keeps the recharger because FindChargingStation overwrites
                    // destinationStation.
                    danceNumber = 0; //reset dance 
                    lastRecharger = destinationStation;
                    availableCharge = maxAvailableCharge;
                    recharging = false;
                    rechargerInfo.inUse = false;
                    rechargerInfo = null;
                    FindChargingStation();
                    if (destinationStation == null) //if no stations available
                    {
                        waiting = true;
                        waitUntil = nowTime + stationCheckTime;
                        if (lastAnim != "Idling")
                        {
                            UpdateAnimation("Idling");
                            lastAnim = "Idling";
                        }
                    }
                    lastRecharger.tag = "Recharger";
                    if (destinationStation != null)
                    {
                        seeker.StartPath(transform.position, destinationStation.transform.position, OnPathComplete);
                        if (lastAnim != "Walking")
                        {
                            UpdateAnimation("Walking");
                            lastAnim = "Walking";
                        }
                    }
                }
            }
            else if (destinationStation != null && !waiting && availableCharge > 0 && !recharging && !roped && !underAttack && !disabled)
            {
                // The first step at a station only links up, reading chargeSource from the
                // ChargeTower on the station's parent, so a station must be a child of a tower.
                // Later steps move charge; for example, chargeRate 0.1 for 10 seconds moves 1.0.
                if (chargeSource == null)
                {
                    //charge the source
                    ChargeTower tower = destinationStation.transform.parent.gameObject.GetComponent<ChargeTower>();
                    chargeSource = tower.chargeSource;
                    if (lastAnim != "Charging")
                    {
                        UpdateAnimation("Charging");
                        lastAnim = "Charging";
                    }
                    //turn on station particles
                    destinationStationInfo.connectedCit = this.gameObject;
                }
                else
                {
                    // The amount added to the source is the same amount taken from
                    // availableCharge. It can dip just below zero, which the out-of-charge check
                    // then catches.
                    chargeSource.sourceCharge += chargeRate * Time.deltaTime;
                    availableCharge -= chargeRate * Time.deltaTime;
                }
            }
        }

        //walk to destination xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx
        else if (!underAttack && !roped && !reachedDestination && !waiting && !disabled)
        {
			// SimpleMove takes a velocity in units per second and adds gravity. With speed 100 and
			// a 0.02 second fixed step, the cit moves at 2 units per second toward the current
			// waypoint.
			Vector3 dir = (path.vectorPath[currentWaypoint] - transform.position).normalized;
			dir *= speed * Time.fixedDeltaTime;
			controller.SimpleMove (dir);
			// Within nextWaypointDistance the target advances and the cit turns to face the new
			// waypoint. The step then returns, skipping the stuck check.
			if (Vector3.Distance (transform.position, path.vectorPath[currentWaypoint]) < nextWaypointDistance) {
                // The last waypoint stays the target until reachedDestination is true.
				if (currentWaypoint < path.vectorPath.Count - 1) currentWaypoint++;
                Vector3 positionDir = (path.vectorPath[currentWaypoint] - transform.position).normalized;
                Quaternion targetRot = transform.rotation;
                targetRot.SetLookRotation(positionDir);
                transform.rotation = targetRot;
				return;
			} else { //otherwise recalculate the path once the waypoints run out

                // Any walking step not near a waypoint resets the tag to Cit and stops the loss
                // particles.
                if (gameObject.tag != "Cit")
                {
                    gameObject.tag = "Cit"; //for recharging
                }

                if (lossParticles.isPlaying)
                {
                    lossParticles.Stop();
                }

                if (currentWaypoint >= path.vectorPath.Count && !reachedDestination && nowTime > nextRepath)
                {
                    nextRepath = nowTime + stuckCheckTime;
                    seeker.StartPath(transform.position, destinationStation.transform.position, OnPathComplete);
                    print("Cit Repath");
                }
            }

            //check if the cit is stuck (not moving & not attacking)
            if (transform.position == lastCitPosition)
            {
                // stuckCount grows on every walking step whose position exactly equals the
                // previous one, and at 30 the cit is ragdolled.
                stuckCount++;
                if (stuckCount >= 30)
                {
                    print("Cit Stuck");
                    DisableCit();
                    // DisableCit has just added a Rigidbody, so an explosion centred 2 units below
                    // with radius 4 pushes the ragdoll upward.
                    rigidbody.AddExplosionForce(25000f, transform.position - new Vector3(0, 2, 0), 4f);
                    stuckCount = 0;
                }
            }

            // Stored after the check, so the next step compares against this step's position.
            lastCitPosition = transform.position;
        }

        else if (destinationStation == null && !waiting)
        {
            // No target and not waiting: the cit idles for stationCheckTime, after which the
            // waiting branch searches again.
            waiting = true;
            if (lastAnim != "Idling")
            {
                UpdateAnimation("Idling");
                lastAnim = "Idling";
            }
            waitUntil = nowTime + stationCheckTime;
            return;
        }
    }
}
