/*
 * Pressing R puts target back at (0, 0.2, 0) with identity rotation, from anywhere.
 */
using UnityEngine;

public class resetCar : MonoBehaviour
{
	public Transform target;
	
	void Start () 
	{
	}
	
	void Update()
	{
		// Restart from anywhere:
		if(Input.GetKeyDown("r"))
		{
			target.position = new Vector3(0f, 0.2f, 0f);
			target.rotation = Quaternion.identity;
		}
	}
}
