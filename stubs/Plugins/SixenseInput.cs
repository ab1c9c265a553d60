// Stands in for the Sixense plug-in that reads the Razer Hydra: one controller object a hand,
// whose sticks, Enabled and held buttons the host sets.
using UnityEngine;
using System.Collections.Generic;

public class SixenseInput : MonoBehaviour
{
	public class Controller
	{
		public bool Enabled;
		public float JoystickX;
		public float JoystickY;
		private SixenseButtons held;
		private Dictionary<SixenseButtons, int> downFrames = new Dictionary<SixenseButtons, int>();

		// A button pressed now goes down in the next frame.
		public void SetButton(SixenseButtons button, bool down)
		{
			if (down && !GetButton(button))
				downFrames[button] = Time.frameCount + 1;
			held = down ? held | button : held & ~button;
		}

		public bool GetButton(SixenseButtons button) { return (held & button) != 0; }

		// True only in the frame the button went down.
		public bool GetButtonDown(SixenseButtons button) { return GetButton(button) && downFrames[button] == Time.frameCount; }
	}

	private static Dictionary<SixenseHands, Controller> controllers = new Dictionary<SixenseHands, Controller>();

	public static Controller GetController(SixenseHands hand)
	{
		if (!controllers.ContainsKey(hand))
			controllers[hand] = new Controller();
		return controllers[hand];
	}
}
