/*
 * Starts the game in this button's vehicle mode when a touch ray's first hit is this object's
 * BoxCollider, by setting GameGlobals.vehicleMode and triggerGameStart.
 */
using UnityEngine;

public class SelectVehicleButton : MonoBehaviour {

	public GameGlobals.GameVehicleMode mode;
	
	// Use this for initialization
	void Start () {
	
	}
	
	private void Trigger()
	{
		GameGlobals.vehicleMode = mode;
		GameGlobals.triggerGameStart = true;
	}
	
	
	
	// Update is called once per frame
	void Update () {
		if (Input.touchCount > 0) {
            foreach (var t in Input.touches) {
				var r = Camera.main.ScreenPointToRay(t.position);
				RaycastHit hit;
				// Only the nearest hit counts, so a collider in front of the button blocks it.
				if (Physics.Raycast(r,out hit)) {
					if (hit.collider == GetComponent<BoxCollider>()) {
						Trigger();						
					}
				}
			}
		}
	}
}
