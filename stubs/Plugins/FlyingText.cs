// Stands in for the FlyingText3D plug-in: the text object is made, with no glyph meshes.
using UnityEngine;

public class FlyingText : MonoBehaviour
{
	public static GameObject GetObjects(string text, Vector3 position, Quaternion rotation)
	{
		GameObject textObject = new GameObject(text);
		textObject.transform.position = position;
		textObject.transform.rotation = rotation;
		return textObject;
	}
}
