/*
 * Every chargeUpdateInterval seconds, sets the meter's height to sectorCharge/sectorChargeMax
 * times 50 and raises it by that amount above its starting height. For example, 25000 of 50000
 * gives a height of 25.
 */
using UnityEngine;

public class SectorHub : MonoBehaviour {
    public float sectorCharge;
    public float sectorChargeMax = 50000;
    public float chargeUpdateInterval = 2;
    private float chargeUpdateTime;
    public GameObject sectorMeter;
    private float meterBaseHeight;

    void Start () {
        meterBaseHeight = sectorMeter.transform.position.y;
	}
	
	void Update () {
        if (Time.time > chargeUpdateTime) {
            chargeUpdateTime = Time.time + chargeUpdateInterval;
            Vector3 meterScale = new Vector3(this.gameObject.transform.localScale.x, (sectorCharge / sectorChargeMax) * 50, this.gameObject.transform.localScale.z);
            sectorMeter.transform.localScale = meterScale;
            sectorMeter.transform.position = new Vector3(sectorMeter.transform.position.x, meterBaseHeight + meterScale.y, sectorMeter.transform.position.z);
        }
	}
}
