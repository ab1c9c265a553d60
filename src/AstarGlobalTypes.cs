/*
 * Shared pathfinding types with no logic of their own: enums for path lifecycle and result state,
 * logging level, heuristic, graph debug view and thread count, callback delegate signatures, a
 * funnel-corridor interface for graphs, and plain structs that carry voxel contour and mesh data
 * between other parts of the program.
 */
using UnityEngine;
using System.Collections.Generic;

public enum ConnectionType
{
	Connection = 0,
	ModifyNode = 1,
}

public delegate Vector3[] GetNextTargetDelegate(Pathfinding.Path p, Vector3 currentPosition);

public enum GraphDebugMode
{
	Areas = 0,
	G = 1,
	H = 2,
	F = 3,
	Penalty = 4,
	Connections = 5,
	Tags = 6,
}

public enum Heuristic
{
	Manhattan = 0,
	DiagonalManhattan = 1,
	Euclidean = 2,
	None = 3,
}

public interface IFunnelGraph
{
	void BuildFunnelCorridor(List<Pathfinding.Node> path, int sIndex, int eIndex, List<Vector3> left, List<Vector3> right);
	void AddPortal(Pathfinding.Node n1, Pathfinding.Node n2, List<Vector3> left, List<Vector3> right);
}

public delegate void NodeDelegate(Pathfinding.Node node);
public delegate void OnGraphDelegate(Pathfinding.NavGraph graph);
public delegate void OnPathDelegate(Pathfinding.Path p);
public delegate void OnScanDelegate(AstarPath script);
public delegate void OnVoidDelegate();

public enum PathCompleteState
{
	NotCalculated = 0,
	Error = 1,
	Complete = 2,
	Partial = 3,
}

public enum PathLog
{
	None = 0,
	Normal = 1,
	Heavy = 2,
	InGame = 3,
	OnlyErrors = 4,
}

public enum PathState
{
	Created = 0,
	PathQueue = 1,
	Processing = 2,
	ReturnQueue = 3,
	Returned = 4,
}

/// <summary>
/// One to Eight equal the thread count they name, so casting to int gives the count directly; None
/// is 0 and Automatic is -1, which keeps both apart from any real count.
/// </summary>
public enum ThreadCount
{
	Automatic = -1,
	None = 0,
	One = 1,
	Two = 2,
	Three = 3,
	Four = 4,
	Five = 5,
	Six = 6,
	Seven = 7,
	Eight = 8,
}

public struct VoxelContour
{
	public int nverts;
	public int[] verts;
	public int[] rverts;
	public int reg;
	public int area;
}

public struct VoxelMesh
{
	public Pathfinding.Int3[] verts;
	public int[] tris;
}
