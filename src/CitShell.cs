/*
 * Hatches one cit from a two-half shell. Start loads the Cit prefab. BreakShell runs its hatch
 * only once, guarded by broken: after 0.1 seconds it removes the right half's joint, spawns the
 * cit, plays particles on both halves and frees the spawn point. A repeat call skips the hatch,
 * but every call destroys the shell 20 seconds later.
 */
using UnityEngine;
using System.Collections;

public class CitShell : MonoBehaviour {
    public GameObject rightShell;
    public GameObject leftShell;
    public bool roped;
    public bool jointBroken;
    public float jointBreakForce;
    public float shellOpenForce = 600;
    private Object newCit;
    public GameObject spawnPoint;
    public bool broken;
    private bool waiting;

    void Start()
    {
        newCit = Resources.Load("Cit");
    }

    public IEnumerator BreakShell(Vector3 direction)
    {
        if (!broken) 
        {
            broken = true;
            WaitForSeconds preWait = new WaitForSeconds(.1f);
            yield return preWait;
            FixedJoint shellJoint = rightShell.GetComponent<FixedJoint>();
            if (shellJoint != null)
            {
                Destroy(shellJoint);
            }
        
            GameObject cit = (GameObject)Instantiate(newCit, rightShell.transform.position, Quaternion.identity); //make a new ant cit
            cit.tag = "CitSpawning";
            cit.transform.parent = this.gameObject.transform;
            CitAI citInfo = cit.GetComponent<CitAI>();
            SubShell leftInfo = leftShell.GetComponent<SubShell>();
            SubShell rightInfo = rightShell.GetComponent<SubShell>();
            leftInfo.shellParticles.Play(); //play particles on each shell
            rightInfo.shellParticles.Play();
            // The cit takes the shell's place under the spawn controller, which counts its
            // children against maxCits; unparenting the shell removes it from that count.
            cit.transform.parent = this.transform.parent;
            this.transform.parent = null;

            //disable the new cit & let it walk away after colliders are reenabled
            citInfo.recovering = true;
            // Presetting recovering and waitUntil before DisableCit skips the 15 second timer, so
            // the cit gets up about 7 seconds after hatching.
            citInfo.waitUntil = Time.time + 7f;
            citInfo.DisableCit();
            spawnPoint.tag = "CitSpawn";
        }
        WaitForSeconds wait = new WaitForSeconds(20);
        yield return wait; //wait for 20 seconds & delete the parent shell object
        Destroy(this.gameObject);
    }
}
