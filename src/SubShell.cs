/*
 * When a joint on this half breaks, Unity calls OnJointBreak, which marks both shell halves broken
 * and starts the parent shell's BreakShell coroutine.
 */
using UnityEngine;

public class SubShell : MonoBehaviour {
    public GameObject shellParent;
    public CitShell parentInfo;
    public ParticleSystem shellParticles;

    void Start()
    {
        parentInfo = shellParent.GetComponent<CitShell>();
    }

    //break the shell on joint break
    void OnJointBreak(float breakForce) {
        parentInfo.rightShell.tag = "CitShellBroken";
        parentInfo.leftShell.tag = "CitShellBroken";
        StartCoroutine(parentInfo.BreakShell(this.transform.position));
    }
}
