/*
 * Links a ragdoll bone to its cit and can make physics ignore contacts between the cit's
 * CharacterController collider and this bone's collider.
 */
using UnityEngine;

public class CitBone : MonoBehaviour {
    public GameObject parentCit;
    public CitAI citInfo;

    void Start()
    {
        citInfo = parentCit.GetComponent<CitAI>();
    }

	public void IgnoreControllerAgain () {
        CharacterController control = parentCit.GetComponent<CharacterController>();
        Physics.IgnoreCollision(control.collider, this.gameObject.collider, true);
        print("Ignoring " + gameObject.ToString());
	}
}
