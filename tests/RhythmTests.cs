/*
 * Checks the rhythm system of the example scene: a RythmManager counting beats on two channels,
 * the node button that links the structure held in the left hand to the source structure in the
 * right, the beat pattern that comes from a structure's distances, and the flashing and tower
 * opening that follow. Steps advance 0.02 s each.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RhythmTests : SceneTest
{
	private ChargeTower tower;
	private RopeShot2 leftHand;
	private RopeShot2 rightHand;

	// The example's rhythm: the left hand holds the structure with no source, the right the
	// source one.
	private RythmManager Rhythm()
	{
		tower = ExampleScene.Tower();
		ExampleScene.Player(out leftHand, out rightHand);
		return ExampleScene.Rhythm(tower, leftHand, rightHand);
	}

	private static RythmStructure Held(RopeShot2 hand) { return hand.ropeAttachedToObject.GetComponent<RythmStructure>(); }

	[Fact]
	public void BeatsComeEverySixtyOverBpmSecondsAndSetBPMChangesTheInterval()
	{
		RythmManager manager = ExampleScene.Make("RythmManager", null, Vector3.zero).AddComponent<RythmManager>();
		// 25 steps is 0.5 s and 27 is 0.54 s, so the first beat falls between them; channel one
		// then reads 9.
		Steps(25);
		Assert.Equal(0, manager.beatCount0);
		Steps(2);
		Assert.Equal(1, manager.beatCount0);
		Assert.Equal(9, manager.beatCount1);
		// At 60 bpm a beat is 50 steps apart: one beat lands within 28 steps of the change, and
		// the next only between steps 72 and 76 after it.
		manager.SetBPM(60);
		Steps(28);
		Assert.Equal(2, manager.beatCount0);
		Steps(44);
		Assert.Equal(2, manager.beatCount0);
		Steps(4);
		Assert.Equal(3, manager.beatCount0);
	}

	[Fact]
	public void BothChannelsWrapWithChannelOneEightStepsAhead()
	{
		RythmManager manager = ExampleScene.Make("RythmManager", null, Vector3.zero).AddComponent<RythmManager>();
		// By step 403 channel zero has wrapped to 0 while channel one reads 8, and the next beat
		// moves both on by one.
		Steps(403);
		Assert.Equal(0, manager.beatCount0);
		Assert.Equal(8, manager.beatCount1);
		Steps(25);
		Assert.Equal(1, manager.beatCount0);
		Assert.Equal(9, manager.beatCount1);
	}

	[Fact]
	public void NodeButtonLinksTheHeldStructuresAndTheTowerOpensItsStations()
	{
		RythmManager manager = Rhythm();
		RythmStructure source = Held(rightHand);
		RythmStructure linked = Held(leftHand);
		Engine.Run(0.05f);
		// StartCoroutine runs the press up to its first yield at once, so the link is already
		// visible; the tower takes the source only after the second run.
		manager.StartCoroutine(manager.NodeButtonPress());
		Assert.Contains("Source Connected", log.ToString());
		Assert.Equal(1, linked.nodeLevel);
		Assert.Same(source.distanceList, linked.distanceList);
		Assert.Equal(new List<float> { 2, 6 }, linked.distanceList);
		Assert.True(linked.sourceNode.GetComponent<RythmNode>() != null && source.exitNode.GetComponent<RythmNode>() != null);
		Assert.Same(source.chargeSource, linked.chargeSource);
		Assert.All(ExampleScene.Child<MegaHose>(manager).renderer.materials, m => Assert.Equal(source.beatColor, m.color));
		Assert.Equal(source.structureColor, linked.renderer.material.color);
		Assert.Equal(source.beatColor, source.renderer.material.color);
		Assert.NotNull(linked.beatList);
		Engine.Run(0.05f);
		Assert.Same(source.chargeSource, tower.chargeSource);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("ChargeStationNotUsed").Length);
	}

	[Fact]
	public void NodeButtonRefusesAPairWithoutASourceAndIgnoresAPressWhileCreating()
	{
		RythmManager manager = Rhythm();
		GameObject source = rightHand.ropeAttachedToObject;
		// Both hands on one structure leave the pair with no source.
		rightHand.ropeAttachedToObject = leftHand.ropeAttachedToObject;
		Engine.Run(0.05f);
		manager.StartCoroutine(manager.NodeButtonPress());
		Assert.Contains("Source Not Connected", log.ToString());
		Assert.Null(ExampleScene.Child<MegaHose>(manager));
		rightHand.ropeAttachedToObject = source;
		// A press straight after the refused one is ignored; after 1.1 s a press is accepted
		// again.
		manager.StartCoroutine(manager.NodeButtonPress());
		Assert.DoesNotContain("Source Connected", log.ToString());
		Engine.Run(1.1f);
		manager.StartCoroutine(manager.NodeButtonPress());
		Assert.Contains("Source Connected", log.ToString());
	}

	[Fact]
	public void CalculateBeatsSoundsStepsZeroAndFifteenForDistancesTwoAndSixThenActivatesTheTower()
	{
		Rhythm();
		RythmStructure linked = Held(leftHand);
		linked.nodeLevel = 1;
		linked.distanceList = new List<float> { 2, 6 };
		linked.chargeSource = Held(rightHand).chargeSource;
		ChargeStation busy = ExampleScene.Child<ChargeStation>(tower);
		// With one of the tower's two stations in use, only the other is tagged free.
		busy.inUse = true;
		Engine.Run(0.05f);
		linked.StartCoroutine(linked.CalculateBeats());
		// Distances 2 and 6 set steps 0 and 15 of the 16-step list, and no others.
		Assert.Equal(new[] { 0, 15 }, Enumerable.Range(0, 16).Where(i => linked.beatList[i]));
		Engine.Run(0.05f);
		Assert.Contains("BeatStructure0", log.ToString());
		Assert.Same(linked.chargeSource, tower.chargeSource);
		Assert.Equal("Untagged", busy.tag);
		Assert.Single(GameObject.FindGameObjectsWithTag("ChargeStationNotUsed"));
	}

	[Fact]
	public void LinkedStructureFlashesOnItsBeatsWhileTheUpstreamOneTurnsAndFades()
	{
		RythmManager manager = Rhythm();
		// 960 bpm is 16 beats a second, so 1.2 s is about 19 beats.
		manager.bpMinute = 960;
		Engine.Run(0.05f);
		manager.StartCoroutine(manager.NodeButtonPress());
		Engine.Run(1.2f);
		Assert.Equal(1, Held(leftHand).flasher.renderer.material.color.a);
		// The upstream flasher ends at alpha (255 - 72) / 255, about 0.72, and has turned about y.
		Assert.Equal((255 - 72) / 255f, Held(rightHand).flasher.renderer.material.color.a, 2);
		Assert.NotEqual(0, Held(rightHand).flasher.transform.rotation.y);
	}

	[Fact]
	public void BeatEnableListensOnThePatternChannel()
	{
		RythmManager manager = Rhythm();
		manager.bpMinute = 960;
		RythmStructure source = Held(rightHand);
		// Only step 9 is set, on channel one; at 960 bpm a beat comes every 1/16 s.
		source.patternNumber = 1;
		source.beatList = new bool[16];
		source.beatList[9] = true;
		Engine.Run(0.05f);
		source.BeatEnable();
		Assert.Contains("BeatStructure1", log.ToString());
		Engine.Run(0.1f);
		Assert.Equal(1, source.flasher.renderer.material.color.a);
	}
}
