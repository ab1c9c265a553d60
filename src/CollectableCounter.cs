/*
 * Counts collected items against the direct children of a root object, and each ShowCount
 * coroutine run waits briefly, increments the tally and hands "n of total" text to
 * FlyingText.GetObjects. Start must run first so the total is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectableCounter : MonoBehaviour
{
	public GameObject collectablesRoot;
	public FlyingText flyingText;
	
	int totalCollectables;
	int collectedCollectables;
	
    // Start is called before the first frame update
    void Start()
    {
		// Only direct children count, so with five children the first pickup reads "1 of 5".
		totalCollectables = collectablesRoot.transform.childCount;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
	
	public IEnumerator ShowCount(Vector3 textPosition, Quaternion textRotation)
	{
		WaitForSeconds wait = new WaitForSeconds(0.2f);
		yield return wait;
		
		collectedCollectables++;
		
		// The text is raised two units above the given position.
		FlyingText.GetObjects(collectedCollectables.ToString() + " of " + totalCollectables.ToString(), new Vector3(textPosition.x, textPosition.y+2, textPosition.z), textRotation);
		
		yield return null;
	}
}
