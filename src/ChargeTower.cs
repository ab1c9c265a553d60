using UnityEngine;

/// <summary>
/// A tower whose child stations open to workers once a structure chain brings it a source.
/// </summary>
public class ChargeTower : MonoBehaviour {
	public ChargeSource chargeSource;

	public void ActivateTower()
	{
		// Stations in use keep their tag.
		foreach (Transform child in transform)
		{
			ChargeStation station = child.gameObject.GetComponent<ChargeStation>();
			if (station != null && !station.inUse)
			{
				station.SetNotCharging();
			}
		}
	}
}
