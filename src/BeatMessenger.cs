using System.Collections.Generic;

/// <summary>
/// Hands each beat to the listeners of its event type, e.g. "BeatStructure0".
/// </summary>
public static class BeatMessenger<T> {
	private static Dictionary<string, BeatCallback<T>> eventTable = new Dictionary<string, BeatCallback<T>>();

	public static void AddListener(string eventType, BeatCallback<T> handler)
	{
		BeatCallback<T> callback;
		eventTable.TryGetValue(eventType, out callback);
		eventTable[eventType] = callback + handler;
	}

	// An event type with no listener is dropped.
	public static void Invoke(string eventType, T arg)
	{
		BeatCallback<T> callback;
		if (eventTable.TryGetValue(eventType, out callback))
			callback(arg);
	}
}
