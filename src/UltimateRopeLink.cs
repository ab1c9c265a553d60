/*
 * Component carrying a single inspector flag, ExtensibleKinematic, false by default.
 */
using UnityEngine;

public class UltimateRopeLink : MonoBehaviour
{
	public bool ExtensibleKinematic = false;
}
