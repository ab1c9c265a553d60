using UnityEngine;

/// <summary>
/// The main menu; inMenu is true while it is open.
/// </summary>
public class CozMainMenu : MonoBehaviour {
	public bool inMenu;
}
