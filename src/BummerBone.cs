using UnityEngine;

/// <summary>
/// This sits on a bummer's bone and points to the bummer it belongs to.
/// </summary>
public class BummerBone : MonoBehaviour {
	public BummerAI bummerInfo;
}
