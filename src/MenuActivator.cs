/*
 * Toggles a pause menu with the "Menu" button and stops time while it is shown. The static
 * MenuActive mirrors the menu's state for other code. Update does nothing until a LevelLogic
 * exists with input unlocked.
 */
using UnityEngine;

public class MenuActivator : MonoBehaviour {
    
    public GameObject Menu;
    public static bool MenuActive=false;
    LevelLogic _Logic;

    // Use this for initialization
    void Start () {
        _Logic = GameObject.FindObjectOfType<LevelLogic>();
    }
	
	// Update is called once per frame
	void Update () {
        if(_Logic==null || _Logic.IsInputLocked())
            return;

        // Time scale follows the menu state set on an earlier frame, so a toggle pauses or resumes
        // on the next Update.
        if (Menu.activeSelf)
        {
            Time.timeScale = 0.0f;
            MenuActive = true;
        }
        else
        {
            Time.timeScale = 1.0f;
            MenuActive=false;
        }
        if(Input.GetButtonDown("Menu"))
        {
            if(Menu.activeSelf)
            {
                Menu.SetActive(false);
            }
            else
            {
                Menu.SetActive(true);
            }

        }
	}

	/// <summary>
	/// Hides the menu at once, but time scale is only restored on the next unlocked Update.
	/// </summary>
	public void KillMenu()
    {
		Menu.SetActive(false);
		MenuActive=false;
    }
}
