using UnityEngine;

/// <summary>
/// The enemy that attacks workers; destinationCit is the worker it goes for.
/// </summary>
public class BummerAI : MonoBehaviour {
	public GameObject destinationCit;
	public bool attacking;
	public bool waiting;

	//punched by a swatter: let go of the worker & look for a new one
	public void Punched(GameObject hand, GameObject bone)
	{
		attacking = false;
		destinationCit = null;
		waiting = true;
	}
}
