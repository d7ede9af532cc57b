using UnityEngine;

public class Sequencer : MonoBehaviour {
	
	private float localTime;
	
	//For now, a dumb referenece list of all the buttons to test against
	private SquareToggleButton[] buttons;
	
	//The loudspeaker things
	public AudioSource sound0;
	public AudioSource sound1;
	
	private bool[] triggeredList = new bool[8]{false,false,false,false,false,false,false,false};
	
	// Use this for initialization
	void Start () {
		buttons = FindObjectsOfType(typeof(SquareToggleButton)) as SquareToggleButton[];
		ResetList();
	}
	
	void ResetList()
	{
		for (int i = 0; i < triggeredList.Length; i++)
			triggeredList[i] = false;
	}
	
	// Update is called once per frame
	void Update () {
	
		//2 seconds per bar
		localTime += Time.deltaTime;
		
		// Subtracting rather than zeroing keeps the leftover time, so the bar timing does not
		// drift.
		if (localTime >= 2) {
			ResetList();
			localTime -= 2;
		}
		
		//8 squares per bar
		float secondsPerBeat = 2.0f/8.0f;
		// Eight steps of 0.25 s each; the index stays in 0 to 7 because localTime is kept below 2.
		int stepIndex = Mathf.FloorToInt(localTime/secondsPerBeat);
		
		// Each step fires at most once per bar; the list is cleared when the bar wraps.
		if (triggeredList[stepIndex] == false) {
			triggeredList[stepIndex] = true;
			CheckForSound(stepIndex);
		}
	}
	
	//Go threough the buttons looking for ones in the current position
	//which have been toggled, and play their sounds.
	private void CheckForSound(int id)
	{
		// A button plays when its ID matches the step and it is toggled; SampleID picks sound0 or
		// sound1, and any other value is silent.
		for (int i = 0; i < buttons.Length; i++) {
			if (buttons[i].ID == id) {
				if (buttons[i].toggled) {
					if (buttons[i].SampleID == 0)
						sound0.Play();
					
					if (buttons[i].SampleID == 1)
						sound1.Play();
				}
			}
		}
	}
}
