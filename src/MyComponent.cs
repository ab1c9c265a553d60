using UnityEngine;

public class MyComponent : MonoBehaviour {
	
	/** Example variable, will show up in the inspector */
	public int JustSomething;
	public string MyName;
	
	/// <summary>
	/// Logs both inspector values once, when the component first starts.
	/// </summary>
	void Start () {
		Debug.Log ("Component started! "+MyName+" "+JustSomething);
	}
}
