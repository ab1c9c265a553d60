// Stands in for the Unity engine's player loop: the host's part of running a scene. It runs frames
// as Unity does, holds the prefabs registered under Resources paths, presses keys and resets the
// scene and clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static List<Object> doomed = new List<Object>();
		internal static HashSet<string> keysDown = new HashSet<string>();
		private static HashSet<string> keysNext = new HashSet<string>();
		private static List<Routine> routines = new List<Routine>();
		private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static double clock;
		private static double fixedClock;

		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int resumeFrame;
			public float resumeTime;
		}

		// Runs frames of frameTime seconds (1/60 s unless given) until seconds have passed.
		public static void Run(float seconds, float frameTime = 1f / 60)
		{
			int frames = (int)Math.Round(seconds / frameTime);
			for (int i = 0; i < frames; i++)
				Frame(frameTime);
		}

		// A registered prefab is out of the scene: it gets no messages and no tag finds it.
		public static void Register(string path, GameObject prefab)
		{
			assets[path] = prefab;
			TakeOut(prefab);
		}

		// The key is down in the next frame.
		public static void Press(string key) { keysNext.Add(key); }

		public static void Reset()
		{
			scene.Clear();
			assets.Clear();
			doomed.Clear();
			routines.Clear();
			keysDown.Clear();
			keysNext.Clear();
			Physics.ignored.Clear();
			Physics.ignoredLayers.Clear();
			PlayerPrefs.prefs.Clear();
			clock = 0;
			fixedClock = 0;
			Time.time = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
		}

		private static void Frame(float frameTime)
		{
			Time.frameCount++;
			keysDown = keysNext;
			keysNext = new HashSet<string>();
			clock += frameTime;
			Time.time = (float)clock;
			Time.deltaTime = frameTime;
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour b in live)
				if (!b.awoken) {
					b.awoken = true;
					Call(b, "Awake");
				}
			foreach (MonoBehaviour b in live)
				if (!b.started && b.enabled) {
					b.started = true;
					Call(b, "Start");
				}
			while (fixedClock + Time.fixedDeltaTime <= clock + 1e-6) {
				fixedClock += Time.fixedDeltaTime;
				Time.time = (float)fixedClock;
				Time.deltaTime = Time.fixedDeltaTime;
				Send("FixedUpdate");
			}
			Time.time = (float)clock;
			Time.deltaTime = frameTime;
			Send("Update");
			foreach (Routine r in routines.ToArray())
				if (r.owner.gameObject.destroyed)
					routines.Remove(r);
				else if (Time.frameCount >= r.resumeFrame && Time.time >= r.resumeTime)
					Step(r);
			Send("LateUpdate");
			Send("OnGUI");
			foreach (Object o in doomed.ToArray()) {
				if (o is GameObject) {
					GameObject g = (GameObject)o;
					if (g.transform.parentTransform != null)
						g.transform.parentTransform.children.Remove(g.transform);
					Kill(g);
				} else {
					((Component)o).gameObject.components.Remove((Component)o);
					o.destroyed = true;
				}
			}
			doomed.Clear();
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in scene.ToArray())
				foreach (Component c in g.components)
					if (c is MonoBehaviour)
						list.Add((MonoBehaviour)c);
			return list;
		}

		// A disabled behaviour gets none of the per-frame messages.
		private static void Send(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.enabled && !b.destroyed)
					Call(b, message);
		}

		private static void TakeOut(GameObject g)
		{
			scene.Remove(g);
			foreach (Transform child in g.transform.children)
				TakeOut(child.gameObject);
		}

		private static void Kill(GameObject g)
		{
			scene.Remove(g);
			g.destroyed = true;
			foreach (Component c in g.components)
				c.destroyed = true;
			foreach (Transform child in g.transform.children)
				Kill(child.gameObject);
		}

		// Messages are found by name, private ones included; as in Unity, an exception is logged
		// and the frame goes on.
		internal static void Call(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo m;
			if (!methods.TryGetValue((b.GetType(), message), out m)) {
				m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[(b.GetType(), message)] = m;
			}
			if (m == null)
				return;
			try {
				m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Console.WriteLine(e.InnerException);
			}
		}

		// The coroutine runs at once up to its first yield.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine();
			r.owner = owner;
			r.body = body;
			Step(r);
			return new Coroutine();
		}

		// null resumes next frame, WaitForSeconds once Time.time reaches its end.
		private static void Step(Routine r)
		{
			routines.Remove(r);
			bool more;
			try {
				more = r.body.MoveNext();
			} catch (Exception e) {
				Console.WriteLine(e);
				more = false;
			}
			if (!more)
				return;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.resumeFrame = Time.frameCount + 1;
			r.resumeTime = wait == null ? 0 : Time.time + wait.seconds;
			routines.Add(r);
		}
	}
}
