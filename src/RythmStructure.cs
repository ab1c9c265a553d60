/*
 * Holds one chained structure's rhythm and plays it. CalculateBeats turns the shared segment
 * lengths into beat positions within a measure, then subscribes FireBeat to the manager channel
 * for this structure's pattern number and activates the connected tower. Each marked beat plays
 * the clip and resets a flash that Update fades out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RythmStructure : MonoBehaviour
{
	public int nodeLevel;
	public GameObject sourceNode;
	public GameObject exitNode;
	public Color structureColor;
	public Color beatColor;
	public enum rythmColor{
		red,blue,green,yellow
	}
	public rythmColor nodeColor;
	private AudioSource theAudio;
	public AudioClip audioClip;
	public List<float> distanceList;
	public int[] beats;
	public bool[] beatList;
	public RythmManager rythmManager;
	private bool beatsfired;
	public int patternNumber;
	public bool active;
	private int fireNext;
	public int structureNumber;
	public GameObject flasher;
	public Vector3 flasherRotateRate = Vector3.zero;
	public float flashFadeRate = 1.0f;
	private Material flashMat;
	private float flashAlpha = 255.0f;
	public ChargeTower connectedTower;
	public ChargeSource chargeSource;

	public IEnumerator CalculateBeats()
	{

		beats = new int[nodeLevel + 1];
		int i = 0;
		float totalDistance = 0;
		while (i < (nodeLevel + 1)) {
			totalDistance += distanceList [i];	
			i++;
		}
		i = 0;
		int totalBeat = 0;
		while (i < (nodeLevel + 1)) {
			// Cumulative share of the measure, truncated: for distances 2 and 2 with bpMeasure 16,
			// beats become 8 then 16; beats[0] is then forced to 1, so beatList marks indices 0
			// and 15.
			totalBeat += (int)(distanceList [i] * (rythmManager.bpMeasure) / totalDistance);
			beats [i] = totalBeat;
			i++;
		}
		beats [0] = 1;
		i = 0;
		beatList = new bool[rythmManager.bpMeasure];
		while (i < (beatList.Length)) {
			foreach (int beat in beats) {
				if (i + 1 == beat)
					beatList [i] = true;
			}
			i++;
		}
		// Waits one frame before subscribing; patternNumber 0 or 1 selects which manager counter
		// drives this structure.
		yield return null;
		BeatMessenger<int>.AddListener("BeatStructure" + patternNumber.ToString(), new BeatCallback<int>(FireBeat));
		print("BeatStructure" + patternNumber.ToString());
		connectedTower.chargeSource = chargeSource;
		connectedTower.ActivateTower();
	}
	private void Start()
	{
		theAudio = gameObject.GetComponent<AudioSource>();
		flashMat = flasher.renderer.material;
	}
	private void Update()
	{
		flasher.transform.Rotate(flasherRotateRate);
		if (exitNode != null && flashAlpha > 0) {
			Color flashColor = flashMat.color;
			// Alpha runs on a 0-255 scale and drops by flashFadeRate each frame, only once an exit
			// node is set.
			flashAlpha -= flashFadeRate;
			flashColor.a = flashAlpha / 255.0f;
			flashMat.color = flashColor;
		}
	}
	private void	FireBeat(int beat)
	{
		//Fire new beat
		if (beatList [beat]) {
			theAudio.PlayOneShot (audioClip);
			flashAlpha = 255.0f;
			Color flashColor = flashMat.color;
			flashColor.a = flashAlpha / 255.0f;
			flashMat.color = flashColor;
		}
	}
	public void	BeatEnable()
	{
		BeatMessenger<int>.AddListener ("BeatStructure" + patternNumber.ToString (), new BeatCallback<int> (FireBeat));
		print ("BeatStructure" + patternNumber.ToString ());
	}
}
