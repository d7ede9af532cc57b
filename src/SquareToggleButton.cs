using UnityEngine;

public class SquareToggleButton : MonoBehaviour {
	
	public bool toggled = false;
	
	//Which position I am setup for in the button grid
	public int ID;

	//Which sound will I play
	public int SampleID;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 mCenter = Camera.main.WorldToScreenPoint(transform.position);
		var mScreenCorrected = Input.mousePosition - mCenter ;

		// A click toggles the button only when it lands within 5 pixels of the object's centre on
		// screen.
		if (Input.GetMouseButtonDown(0) && (Mathf.Abs(mScreenCorrected.x) < 5.0f) &&  (Mathf.Abs(mScreenCorrected.y) < 5.0f))
		{
			toggled = !toggled;
		}
		
		if (toggled) {
			transform.localScale = Vector3.one*0.5f;
		} else {
			transform.localScale = Vector3.one*0.25f;
		}
	}
}
