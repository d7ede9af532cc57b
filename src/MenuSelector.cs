using UnityEngine;

public class MenuSelector : MonoBehaviour {
    
    public BaseButton[] buttons;
    /// <summary>
    /// gate allows one action per stick deflection and reopens only when the stick returns within
    /// 0.4 of centre.
    /// </summary>
    bool gate;
    int nextButton;
    public Transform SelectorDisplay;
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {

       
		Vector3 diff=buttons[nextButton].transform.position;
		
		// The z offset is divided by this object's world scale; at scale 2 the offset is 0.1.
		diff.z = buttons[nextButton].transform.position.z + 0.2f/transform.lossyScale.z;
		
        SelectorDisplay.position = diff;

        if (Input.GetAxis("Horizontal") < -0.5f && gate)
        {
            ChangeButton(-1);
            gate = false;
        }
        else if (Input.GetAxis("Horizontal") > 0.5f && gate)
        {
            ChangeButton(1);
            gate = false;
        }
        else if (Input.GetButtonDown("Fire1") && gate)
        {
            buttons[nextButton].OnPress();
            gate = false;
        }
        else if (Input.GetButtonUp("Fire1") && gate)
        {
            buttons[nextButton].OnPressRelease();
            gate = false;
        }
        else if(Mathf.Abs(Input.GetAxis("Horizontal"))<0.4f)
        {
            gate = true;
        }
	}

    /// <summary>
    /// Wraps at both ends: stepping left from 0 selects the last button.
    /// </summary>
    void ChangeButton(int step)
    {
        nextButton += step;
        if (nextButton < 0)
        {
            nextButton = buttons.Length - 1;
        }
        if (nextButton >= buttons.Length)
        {
            nextButton = 0;
        }
    }

}
