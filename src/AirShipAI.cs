/*
 * Moves a character-controller airship along seeker-computed paths and cycles through a list of
 * target objects. Start requests a path to nextTarget; OnPathComplete stores any error-free result
 * and resets the waypoint index and endReached. Each physics step FixedUpdate steers toward the
 * current waypoint and advances when close. Once past the last waypoint it picks the next entry in
 * targets, wrapping to index 0 (with three targets: 0, 1, 2, 0), and raises endReached. While
 * endReached is set, a fresh path request goes out each step until OnPathComplete clears it.
 */
using UnityEngine;
using Pathfinding;

public class AirShipAI : MonoBehaviour {
    public GameObject[] targets;
    public GameObject nextTarget;
    private Seeker seeker;
    private CharacterController controller;
    public Path path;
    public float speed = 100;
    public float nextWaypointDistance = 3;
    private int currentWaypoint = 0;
    private bool endReached = false;
    private int targetNumber = 0;
    public bool stepAside = false;
    public float rotateSpeed = 0.1F;
	
    public void Start () {
        seeker = GetComponent<Seeker>();
        controller = GetComponent<CharacterController>();
        Vector3 next = nextTarget.transform.position;
        seeker.StartPath(transform.position,  next, OnPathComplete);
}
 
public void OnPathComplete (Path p) {
    Debug.Log ("Yey, we got a path back. Did it have an error? "+p.error);
    if (!p.error) {
        path = p;
        currentWaypoint = 0;
        endReached = false;
    }
}
 
public void FixedUpdate () {
    if (path == null) {
        return;
        }
     // Repeats the request on every step while endReached stays true, because only OnPathComplete
     // resets it.
     if (endReached){
        Vector3 next = nextTarget.transform.position;
        seeker.StartPath(transform.position,  next, OnPathComplete);
    }
    if (path != null && currentWaypoint >= path.vectorPath.Count)
    {
        print ("Airship End Of Path Reached");
        targetNumber += 1;
        if (targetNumber >= targets.Length){
            targetNumber = 0;
        }
        nextTarget = targets[targetNumber];
        endReached = true;
        currentWaypoint = 0;
    }
    // stepAside true holds the ship in place without ending the path.
    if (path != null && endReached == false){
    // Direction to the next waypoint
    if(!stepAside){
        Vector3 dir = (path.vectorPath[currentWaypoint]-transform.position).normalized;
        Quaternion targetRot = transform.localRotation;
        targetRot.SetLookRotation(dir);
        // Turns a fraction rotateSpeed × step of the remaining angle: 0.1 × 0.02 s is 0.2% per
        // step.
        controller.transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, rotateSpeed*Time.fixedDeltaTime);
        // Normalized first, so each step covers speed × step regardless of distance: 100 × 0.02 is
        // 2 units.
        dir *= speed * Time.fixedDeltaTime;
        controller.Move (dir);
        // Check if we are close enough to the next waypoint
        // If we are, proceed to follow the next waypoint
        if (Vector3.Distance (transform.position,path.vectorPath[currentWaypoint]) < nextWaypointDistance) {
            currentWaypoint ++;
            return;
            }
    }
    }
    } 
}
