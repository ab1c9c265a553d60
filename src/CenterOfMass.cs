/*
 * Sets this object's rigidbody centre of mass to centerOfMass at start.
 */
using UnityEngine;

public class CenterOfMass : MonoBehaviour {
	public Vector3 centerOfMass = Vector3.zero;

	void Start () {
		gameObject.rigidbody.centerOfMass = centerOfMass;
	}
}
