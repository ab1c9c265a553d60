/*
 * Plain data marker for a spawned node: its attached object, level and type tag.
 */
using UnityEngine;

public class RythmNode : MonoBehaviour
{
	public GameObject attachedObject;
	public int nodeLevel;
	public string nodeType = string.Empty;
}
