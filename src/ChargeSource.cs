using UnityEngine;

/// <summary>
/// The charge that workers put in and structures hand on to a tower.
/// </summary>
public class ChargeSource : MonoBehaviour {
	public float sourceCharge;
}
