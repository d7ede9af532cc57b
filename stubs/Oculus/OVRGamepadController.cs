// Stand-in for the Oculus SDK's OVRGamepadController (not the real SDK): buttons are read from the stand-in Input by name.
public static class OVRGamepadController {
	public enum Button { X }
	// True on the frame the Input button named after b ("X") goes down.
	public static bool GPC_GetButtonDown(Button b) { return UnityEngine.Input.GetButtonDown(b.ToString()); }
}
