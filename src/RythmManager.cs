/*
 * Drives a fixed-tempo beat clock and joins rope-linked structures into a chain. FixedUpdate
 * advances two measure counters and broadcasts them on the "BeatStructure0" and "BeatStructure1"
 * channels, which RythmStructure subscribes to by pattern number. NodeButtonPress, run as a
 * coroutine, checks what each hand's rope holds and, for a valid upstream/downstream pair, spawns
 * two nodes joined by a hose, copies the upstream structure's settings downstream and starts its
 * beat calculation.
 */
using UnityEngine;
using System.Collections;

public class RythmManager : MonoBehaviour
{
	private Object newNode;
	private Object newNodeHose;
	public bool rightOn;
	public bool leftOn;
	public bool creating;
	public RopeShot2 leftHand;
	public RopeShot2 rightHand;
	public int nodeLevelL;
	public int nodeLevelR;
	public int hoseSegmentDivision = 2;
	public bool sourceConnected;
	public float bpMinute = 120;
	public int bpMeasure = 16;
	public float nextBeat;
	public int beatCount0;
	public int beatCount1;
	private float beatTime;
	private int structureNumber;

	void Start()
	{
		newNode = Resources.Load("Node");
		newNodeHose = Resources.Load("NodeHose");
		// Seconds per beat: at the default 120 bpm this is 0.5.
		beatTime = 60 / bpMinute;
		nextBeat = Time.time + beatTime;
		beatCount0 = 0;
		// Starting the second counter at 8 puts it half a measure ahead of the first when
		// bpMeasure is 16.
		beatCount1 = 8;
	}
	public void SetBPM(float newBPM)
	{
		// Only the interval changes; the already scheduled nextBeat stands, so the new tempo
		// applies from the beat after it, and bpMinute keeps its old value.
		beatTime = 60 / newBPM;
	}

	void FixedUpdate()
	{
		// At most one beat fires per physics step; if time has run several beats ahead, nextBeat
		// moves one interval per step, so the counters catch up over later steps.
		if (Time.time >= nextBeat) {
			beatCount0++;
			beatCount1++;
			// Counters wrap to stay within 0..bpMeasure-1, the valid indices of each structure's
			// beatList.
			if (beatCount0 > (bpMeasure - 1))
				beatCount0 = 0;
			if (beatCount1 > (bpMeasure - 1))
				beatCount1 = 0;
			nextBeat += beatTime;
			BeatMessenger<int>.Invoke("BeatStructure0", beatCount0);
			BeatMessenger<int>.Invoke("BeatStructure1", beatCount1);
		}

	}
	public IEnumerator NodeButtonPress()
	{
		// The creating flag, cleared one second later at the end, makes repeated presses do
		// nothing while a join is in progress.
		if (creating)
			yield break;
		creating = true;
		RythmStructure structureL = leftHand.ropeAttachedToObject.gameObject.GetComponent<RythmStructure>();
		RythmStructure structureR = rightHand.ropeAttachedToObject.gameObject.GetComponent<RythmStructure>();
		if (structureL != null && structureR != null) {
			// A join is valid only when one structure has a source node and no exit (the upstream
			// end) and the other has no source yet (the downstream end); the two branches cover
			// the two hand orderings.
			if (structureL.sourceNode == null && structureR.exitNode == null && structureR.sourceNode != null) {
				sourceConnected = true;
				print("Source Connected");
			} else if (structureR.sourceNode == null && structureL.exitNode == null && structureL.sourceNode != null) {
				sourceConnected = true;
				print("Source Connected");
			} else {
				sourceConnected = false;
				print("Source Not Connected " + structureL + " " + structureR);
			}
		} else {
			sourceConnected = false;
			print("Source Not Connected " + structureL + " " + structureR);
		}
		if (sourceConnected) {
			GameObject nodeL = (GameObject)Instantiate(newNode, leftHand.ropeShotAttach.transform.position, Quaternion.identity);
			GameObject nodeR = (GameObject)Instantiate(newNode, rightHand.ropeShotAttach.transform.position, Quaternion.identity);
			GameObject nodeHose = (GameObject)Instantiate(newNodeHose, leftHand.ropeShotAttach.transform.position, Quaternion.identity);
			nodeHose.transform.parent = transform;
			nodeL.transform.parent = nodeHose.transform;
			nodeR.transform.parent = nodeHose.transform;
			Vector3 nodeLPos = nodeL.transform.position;
			Vector3 nodeRPos = nodeR.transform.position;
			Quaternion nodeLook = nodeL.transform.rotation;
			// Each node is turned to face along the line from the object its rope holds to the
			// node.
			Vector3 lookDirection = nodeLPos - leftHand.ropeAttachedToObject.transform.position;
			nodeLook.SetLookRotation(lookDirection);
			nodeL.transform.rotation = nodeLook;
			
			lookDirection = nodeRPos - rightHand.ropeAttachedToObject.transform.position;
			nodeLook = nodeR.transform.rotation;
			nodeLook.SetLookRotation(lookDirection);
			nodeR.transform.rotation = nodeLook;
			MegaHose megaHose = nodeHose.gameObject.GetComponent<MegaHose>();
			float nodeDistance = Vector3.Distance(nodeLPos, nodeRPos);
			
			structureNumber++;
			if (structureL.sourceNode == null && structureR.exitNode == null && structureR.sourceNode != null) {
				structureL.sourceNode = nodeL;
				structureR.exitNode = nodeR;
				structureL.nodeLevel = structureR.nodeLevel + 1;
				structureL.beatColor = structureR.beatColor;
				structureL.structureColor = structureR.structureColor;
				structureL.nodeColor = structureR.nodeColor;
				// This assigns the same list object, so structures in a chain share one distance
				// list and each join appends one segment length; CalculateBeats reads nodeLevel +
				// 1 entries from it.
				structureL.distanceList = structureR.distanceList;
				structureL.distanceList.Add(nodeDistance);
				structureL.audioClip = structureR.audioClip;
				structureL.patternNumber = structureR.patternNumber;
				structureL.structureNumber = structureNumber;
				structureL.chargeSource = structureR.chargeSource;
				Material strucLMat = structureL.renderer.material;
				Material strucRMat = structureR.renderer.material;
				Material[] hoseMats = nodeHose.renderer.materials;
				strucLMat.color = structureR.structureColor;
				strucRMat.color = structureR.beatColor;
				hoseMats[0].color = structureR.beatColor;
				hoseMats[1].color = structureR.beatColor;
				hoseMats[2].color = structureR.beatColor;
				nodeHose.renderer.materials = hoseMats;
				megaHose.custnode = nodeL;
				megaHose.custnode2 = nodeR;
				megaHose.Rebuild();
				megaHose.enabled = false;
				StartCoroutine(structureL.CalculateBeats());
				
			} else if (structureR.sourceNode == null && structureL.exitNode == null && structureL.sourceNode != null) {
				structureR.sourceNode = nodeR;
				structureL.exitNode = nodeL;
				structureR.nodeLevel = structureL.nodeLevel + 1;
				structureR.beatColor = structureL.beatColor;
				structureR.structureColor = structureL.structureColor;
				structureR.nodeColor = structureL.nodeColor;
				structureR.distanceList = structureL.distanceList;
				structureR.distanceList.Add(nodeDistance);
				structureR.audioClip = structureL.audioClip;
				structureR.patternNumber = structureL.patternNumber;
				structureR.structureNumber = structureNumber;
				structureR.chargeSource = structureL.chargeSource;
				Material strucLMat = structureL.renderer.material;
				Material strucRMat = structureR.renderer.material;
				Material[] hoseMats = nodeHose.renderer.materials;
				strucRMat.color = structureL.structureColor;
				strucLMat.color = structureL.beatColor;
				hoseMats[0].color = structureR.beatColor;
				hoseMats[1].color = structureR.beatColor;
				hoseMats[2].color = structureR.beatColor;
				nodeHose.renderer.materials = hoseMats;
				// Here the left structure is upstream, so the hose endpoints are swapped relative
				// to the branch above.
				megaHose.custnode = nodeR;
				megaHose.custnode2 = nodeL;
				megaHose.Rebuild();
				megaHose.enabled = false;
				StartCoroutine(structureR.CalculateBeats());
			}
		}

		WaitForSeconds wait = new WaitForSeconds(1.0f);
		yield return wait;
		creating = false;
	}
}
