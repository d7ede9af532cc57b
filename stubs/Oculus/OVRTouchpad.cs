// Stand-in for the Oculus SDK's OVRTouchpad (not the real SDK): mouse button 0 plays the touchpad; a press and release make one gesture.
using System;
using UnityEngine;

public static class OVRTouchpad {
	public enum TouchEvent { SingleTap, Left, Right, Up, Down }
	public class TouchArgs : EventArgs { public TouchEvent TouchType; }

	public static event EventHandler TouchHandler;

	// A release closer than this to the press point (in pixels) is a tap, otherwise a swipe.
	const float TapDistance = 10f;
	static bool pressed;
	static Vector3 pressPoint;

	// Call once a frame.
	public static void Update() {
		if (Input.GetMouseButtonDown(0)) { pressed = true; pressPoint = Input.mousePosition; }
		if (Input.GetMouseButtonUp(0) && pressed) {
			pressed = false;
			Vector3 d = Input.mousePosition - pressPoint;
			TouchEvent e;
			if (Math.Sqrt(d.x * d.x + d.y * d.y) < TapDistance) e = TouchEvent.SingleTap;
			else if (Math.Abs(d.x) >= Math.Abs(d.y)) e = d.x > 0 ? TouchEvent.Right : TouchEvent.Left;
			else e = d.y > 0 ? TouchEvent.Up : TouchEvent.Down;
			TouchHandler?.Invoke(null, new TouchArgs { TouchType = e });
		}
	}

	// Forgets a press in progress.
	public static void OnDisable() { pressed = false; }

	internal static void ResetState() { pressed = false; pressPoint = Vector3.zero; TouchHandler = null; }
}
