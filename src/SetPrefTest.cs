using UnityEngine;

public class SetPrefTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
        PlayerPrefs.SetFloat("TestFloatThingy", 1.45f);
        // Save writes to disk now rather than waiting for application quit.
        PlayerPrefs.Save();
	}

}
