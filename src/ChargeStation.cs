/*
 * Holds a station's sector, charge and connection fields; SetCharging and SetNotCharging record
 * use only by swapping the GameObject's tag.
 */
using UnityEngine;

public class ChargeStation : MonoBehaviour {
	public int sectorNumber = 1;
	public float charge = 0;
	public float chargeMax = 1000;
	public float depletionRate = 0.01f;
	public bool charging;
	public float stationUpdateInterval = 0;
	private float stationUpdateTime = 0;
	public bool inUse = false;
	public GameObject connectedCit;
	// Use this for initialization
	void Start () {
	}

    /// <summary>
    /// Neither method touches charging or inUse; only the tag changes.
    /// </summary>
    public void SetCharging()
    {
        gameObject.tag = "ChargeStationUsed";
    }
    public void SetNotCharging()
    {
        gameObject.tag = "ChargeStationNotUsed";
    }
}
