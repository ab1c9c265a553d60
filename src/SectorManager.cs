/*
 * Every updateInterval seconds, totals the charge of all tagged charge stations in each of four
 * sectors and pushes the totals into the matching SectorHub, which draws them as meters. The
 * per-sector fields here mirror the hub values after each update.
 */
using UnityEngine;

public class SectorManager : MonoBehaviour {
    public SectorHub sector1;
    public float sector1Charge;
    public SectorHub sector2;
    public float sector2Charge;
    public SectorHub sector3;
    public float sector3Charge;
    public SectorHub sector4;
    public float sector4Charge;
    public float updateInterval = 2;
    private float updateTime;
    // Use this for initialization
    void Start() {

    }

    /// <summary>
    /// Both tag lists are read because reserving a station moves it from one tag to the other.
    /// Stations with any other tag, or with a sectorNumber outside 1 to 4, add nothing.
    /// </summary>
    public void UpdateHubs()
    {
        GameObject[] stationsOpen = GameObject.FindGameObjectsWithTag("ChargeStationNotUsed");
        GameObject[] stationsClosed = GameObject.FindGameObjectsWithTag("ChargeStationUsed");
        float sector1ChargeTemp = 0;
        float sector2ChargeTemp = 0;
        float sector3ChargeTemp = 0;
        float sector4ChargeTemp = 0;
        foreach (GameObject potentialTarget in stationsOpen)
        {
            ChargeStation potentialTargetInfo = potentialTarget.GetComponent<ChargeStation>();
            if (potentialTargetInfo.sectorNumber == 1)
                sector1ChargeTemp += potentialTargetInfo.charge;
            if (potentialTargetInfo.sectorNumber == 2)
                sector2ChargeTemp += potentialTargetInfo.charge;
            if (potentialTargetInfo.sectorNumber == 3)
                sector3ChargeTemp += potentialTargetInfo.charge;
            if (potentialTargetInfo.sectorNumber == 4)
                sector4ChargeTemp += potentialTargetInfo.charge;
        }
        foreach (GameObject potentialTarget in stationsClosed)
        {
            ChargeStation potentialTargetInfo = potentialTarget.GetComponent<ChargeStation>();
            if (potentialTargetInfo.sectorNumber == 1)
                sector1ChargeTemp += potentialTargetInfo.charge;
            if (potentialTargetInfo.sectorNumber == 2)
                sector2ChargeTemp += potentialTargetInfo.charge;
            if (potentialTargetInfo.sectorNumber == 3)
                sector3ChargeTemp += potentialTargetInfo.charge;
            if (potentialTargetInfo.sectorNumber == 4)
                sector4ChargeTemp += potentialTargetInfo.charge;
        }

        // Clamped to the hub's maximum: sector stations holding 30000 and 25000 give 55000, which
        // is stored as 50000.
        if (sector1ChargeTemp > sector1.sectorChargeMax)
        {
            sector1.sectorCharge = sector1.sectorChargeMax;
        }
        else
        {
            sector1.sectorCharge = sector1ChargeTemp;
        }

        if (sector2ChargeTemp > sector2.sectorChargeMax)
        {
            sector2.sectorCharge = sector2.sectorChargeMax;
        }
        else
        {
            sector2.sectorCharge = sector2ChargeTemp;
        }

        if (sector3ChargeTemp > sector3.sectorChargeMax)
        {
            sector3.sectorCharge = sector3.sectorChargeMax;
        }
        else
        {
            sector3.sectorCharge = sector3ChargeTemp;
        }

        if (sector4ChargeTemp > sector4.sectorChargeMax)
        {
            sector4.sectorCharge = sector4.sectorChargeMax;
        }
        else
        {
            sector4.sectorCharge = sector4ChargeTemp;
        }

        sector1Charge = sector1.sectorCharge;
        sector2Charge = sector2.sectorCharge;
        sector3Charge = sector3.sectorCharge;
        sector4Charge = sector4.sectorCharge;
    }

    void Update()
    {
        if (Time.time > updateTime)
        {
            updateTime = Time.time + updateInterval;
            UpdateHubs();
        }
    }
}
