using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

/** Serialization example.
 * Reads the serialized objects into a list and logs each of them.
 * 
 * \see MyObject
 */
public class StandAloneDemo : MonoBehaviour {
	
	void Start () {
		// Reads the objects stored under StandAloneDemo; each one is logged below in list order.
		List<MyObject> list = XmlParser.Read<MyObject>("StandAloneDemo",false,false);
		foreach (MyObject m in list) {
			Debug.Log ("XmlParser StandAlone Demo: MyObject: Test ("+m.Test+"), Name ("+m.Name+")");
		}
	}
}
