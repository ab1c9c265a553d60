using UnityEngine;

/// <summary>
/// Resets the used tag whenever inUse is false; rechargeRate is not read here.
/// </summary>
public class Recharger : MonoBehaviour {
	public bool inUse;
	public float rechargeRate = 500;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame, so setting the used tag while inUse is false lasts one frame at most.
		if (inUse == false && gameObject.tag == "RechargerUsed") {
			gameObject.tag = "Recharger";
		}
	}
}
