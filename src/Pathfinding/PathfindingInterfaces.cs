/*
 * Contracts and enums for the pathfinding graphs: interfaces a graph implements to be linecast,
 * updated over an area, or serialized node by node, the interface a path modifier implements to
 * declare which path data it reads and writes, and enums for collider shape, neighbour count and
 * ray direction.
 */
using UnityEngine;

namespace Pathfinding
{
	public enum ColliderType
	{
		Sphere = 0,
		Capsule = 1,
		Ray = 2,
	}

	public interface INavmesh
	{
		Int3[] vertices { get; set; }
		BBTree bbTree { get; set; }
	}

	public interface IPathModifier
	{
		int Priority { get; set; }
		ModifierData input { get; }
		ModifierData output { get; }
		void ApplyOriginal(Path p);
		void Apply(Path p, ModifierData source);
		void PreProcess(Path p);
	}

	public interface IRaycastableGraph
	{
		bool Linecast(Vector3 start, Vector3 end);
		bool Linecast(Vector3 start, Vector3 end, Node hint);
		bool Linecast(Vector3 start, Vector3 end, Node hint, out GraphHitInfo hit);
	}

	public interface ISerializableGraph : ISerializableObject
	{
		void SerializeNodes(Node[] nodes, AstarSerializer serializer);
		void DeSerializeNodes(Node[] nodes, AstarSerializer serializer);
		Node[] CreateNodes(int num);
	}

	public interface ISerializableGraphEditor
	{
		void SerializeSettings(NavGraph target, AstarSerializer serializer);
		void DeSerializeSettings(NavGraph target, AstarSerializer serializer);
	}

	public interface ISerializableObject
	{
		void SerializeSettings(AstarSerializer serializer);
		void DeSerializeSettings(AstarSerializer serializer);
	}

	public interface IUpdatableGraph
	{
		void UpdateArea(GraphUpdateObject o);
	}

	/// <summary>
	/// Single bits mark each kind of path data; Nodes = 3 is StrictNodePath | NodePath, Vector = 12
	/// is StrictVectorPath | VectorPath, and All = -1 has every bit set, so (All &amp; NodePath) !=
	/// 0 holds.
	/// </summary>
	[System.Flags]
	public enum ModifierData
	{
		All = -1,
		StrictNodePath = 1,
		NodePath = 2,
		StrictVectorPath = 4,
		VectorPath = 8,
		Original = 16,
		None = 0,
		Nodes = 3,
		Vector = 12,
	}

	public enum NumNeighbours
	{
		Four = 0,
		Eight = 1,
	}

	public enum RayDirection
	{
		Up = 0,
		Down = 1,
		Both = 2,
	}
}
