// Stands in for the MegaFiers plug-in: the hose laid between two nodes, with no mesh to build, and
// member-less declarations of the types that MegaModContext names.
using UnityEngine;

public class MegaHose : MonoBehaviour
{
	public GameObject custnode;
	public GameObject custnode2;
	private Vector3 start;
	private Vector3 end;

	// Lays the hose from custnode to custnode2.
	public void Rebuild()
	{
		start = custnode.transform.position;
		end = custnode2.transform.position;
	}
}

public class MegaBox3 { }

public class MegaModifiers : MonoBehaviour { }
