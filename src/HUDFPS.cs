using UnityEngine;
/// <summary>
/// Shows current frames per second in a GUIText or console log.
/// </summary>

public class HUDFPS : MonoBehaviour {
	
	// Attach this to a GUIText to make a frames/second indicator.
	//
	// It calculates frames/second over each updateInterval,
	// so the display does not keep changing wildly.
	//
	// It is also fairly accurate at very low FPS counts (<10).
	// We do this not by simply counting frames per interval, but
	// by accumulating FPS for each frame. This way we end up with
	// correct overall FPS even if the interval renders something like
	// 5.5 frames.
	
	public float updateInterval = 0.5f;
	
	private float accum = 0f; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	public GUIStyle gStyle;
	public string currentFPS;
	void Start()
	{
		// Without a GUIText the component disables itself, so Update and OnGUI never run.
		if( !guiText  )
		{
			Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		timeleft = updateInterval; 
	}
	
	void OnGUI() {
        // Draws the same text twice, 200 pixels from the left and 200 right of centre, 80 pixels
        // above the bottom.
        GUI.Box(new Rect(Screen.width/2 + 200, Screen.height - 80, 400, 30),currentFPS, gStyle);
		GUI.Box(new Rect(200, Screen.height - 80, 400, 30), currentFPS, gStyle);
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		// A pause with timeScale 0 has a zero frame time and adds zero.
		accum += Time.deltaTime > 0 ? Time.timeScale/Time.deltaTime : 0;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			string format = System.String.Format("{0:F2} FPS",fps);
			guiText.text = format;
			currentFPS = format;
			if(fps < 10){
				guiText.material.color = Color.red;
			} else if (fps < 30){
				guiText.material.color = Color.yellow;
			} else {
				guiText.material.color = Color.green;
			}
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
