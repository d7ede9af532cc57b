/*
 * Lets the player pick among buttons with the horizontal axis and press the selected one with
 * "Fire1", moving SelectorDisplay onto it each frame. The gate flag allows one action per input:
 * any action clears it, and it is set again only when the axis is back near centre.
 */
using UnityEngine;

public class MenuSelector : MonoBehaviour {
    
    public BaseButton[] buttons;
    bool gate;
    int selectedButton;
    public Transform SelectorDisplay;
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {

       
		Vector3 selectorPos=buttons[selectedButton].transform.position;
		
		// Offsets the marker 0.2 in z, divided by this object's world z scale.
		selectorPos.z = buttons[selectedButton].transform.position.z + 0.2f/transform.lossyScale.z;
		
        SelectorDisplay.position = selectorPos;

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
            buttons[selectedButton].OnPress();
            gate = false;
        }
        else if (Input.GetButtonUp("Fire1") && gate)
        {
            buttons[selectedButton].OnPressRelease();
            gate = false;
        }
        else if(Mathf.Abs(Input.GetAxis("Horizontal"))<0.4f)
        {
            gate = true;
        }
	}

    /// <summary>
    /// Wraps around: a step of -1 from 0 goes to the last index, and +1 from the last index goes to
    /// 0, so buttons must not be empty.
    /// </summary>
    void ChangeButton(int step)
    {
        selectedButton += step;
        if (selectedButton < 0)
        {
            selectedButton = buttons.Length - 1;
        }
        if (selectedButton >= buttons.Length)
        {
            selectedButton = 0;
        }
    }

}
