// Stand-in for the Oculus SDK's OVRManager (not the real SDK): it only records itself and the chromatic aberration flag.
using UnityEngine;

public class OVRManager : MonoBehaviour {
	public static OVRManager instance;
	public bool chromatic;
	void Awake() { instance = this; }
}
