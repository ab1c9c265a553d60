using UnityEngine;

public class CenterOfMass : MonoBehaviour {
	public Vector3 centerOfMass = new Vector3(0f,0f,0);

	void Start () {
		// Overrides the centre of mass that Unity computes from the colliders.
		gameObject.rigidbody.centerOfMass = centerOfMass;
	}
}
