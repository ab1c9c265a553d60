// Stands in for the A* Pathfinding Project plug-in: the Seeker and its Path, the XmlParser that
// reads serialized objects, and member-less declarations of the types that the game's own
// interfaces, delegates and structs only name. The stand-in world has no obstacles and no
// navigation graph, so a path is the straight one from start to end.
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

namespace Pathfinding
{
	public class Path
	{
		public bool error;
		public List<Vector3> vectorPath = new List<Vector3>();
	}

	public class Seeker : MonoBehaviour
	{
		// Computes the path, hands it to the callback at once and returns it.
		public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
		{
			Path p = new Path();
			p.vectorPath.Add(start);
			p.vectorPath.Add(end);
			callback(p);
			return p;
		}
	}

	public static class XmlParser
	{
		// Reads the objects stored in the text resource: one element an object, whose child elements
		// name its fields and properties. The stand-in reads plain XML, whatever the two options say.
		public static List<T> Read<T>(string name, bool option1, bool option2) where T : new()
		{
			List<T> list = new List<T>();
			TextAsset asset = (TextAsset)Resources.Load(name);
			foreach (XElement element in XDocument.Parse(asset.text).Root.Elements()) {
				T item = new T();
				foreach (XElement member in element.Elements()) {
					FieldInfo field = typeof(T).GetField(member.Name.LocalName);
					PropertyInfo property = typeof(T).GetProperty(member.Name.LocalName);
					if (field != null)
						field.SetValue(item, System.Convert.ChangeType(member.Value, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
					else if (property != null)
						property.SetValue(item, System.Convert.ChangeType(member.Value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
				}
				list.Add(item);
			}
			return list;
		}
	}

	public class Node { }
	public class NavGraph { }
	public struct Int3 { }
	public class BBTree { }
	public struct GraphHitInfo { }
	public class AstarSerializer { }
	public class GraphUpdateObject { }
}

public class AstarPath : MonoBehaviour { }
