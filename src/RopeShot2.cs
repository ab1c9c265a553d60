using UnityEngine;

/// <summary>
/// A hand's rope: what it is attached to, and the point on the hand it is shot from.
/// </summary>
public class RopeShot2 : MonoBehaviour {
	public GameObject ropeAttachedToObject;
	public GameObject ropeShotAttach;
}
