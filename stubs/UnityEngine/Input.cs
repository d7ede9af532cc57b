// Stand-in for Unity's UnityEngine.Input (not the real engine): the host sets what is held; Down/Up come from changes between frames.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct Touch {
		public Vector2 position;
		public Touch(Vector2 position) { this.position = position; }
	}

	public static class Input {
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>(), lastFrame = new HashSet<string>();
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static string[] joystickNames = new string[0];

		// Host side: what the player holds. Buttons, keys and mouse buttons ("mouse0") share one set of names.
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void Hold(string name, bool down = true) { if (down) held.Add(name); else held.Remove(name); }
		public static void SetMouseButton(int button, bool down) { Hold("mouse" + button, down); }
		public static void ReleaseAll() { held.Clear(); axes.Clear(); touches = new Touch[0]; }

		internal static void NextFrame() {
			heldBefore = lastFrame;
			lastFrame = new HashSet<string>(held);
		}
		internal static void Reset() {
			ReleaseAll();
			heldBefore.Clear();
			lastFrame.Clear();
			mousePosition = Vector3.zero;
			joystickNames = new string[0];
		}

		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
		public static bool GetButton(string name) { return lastFrame.Contains(name); }
		public static bool GetButtonDown(string name) { return lastFrame.Contains(name) && !heldBefore.Contains(name); }
		public static bool GetButtonUp(string name) { return !lastFrame.Contains(name) && heldBefore.Contains(name); }
		public static bool GetKey(string name) { return GetButton(name); }
		public static bool GetMouseButtonDown(int button) { return GetButtonDown("mouse" + button); }
		public static bool GetMouseButtonUp(int button) { return GetButtonUp("mouse" + button); }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static string[] GetJoystickNames() { return joystickNames.ToArray(); }
	}
}
