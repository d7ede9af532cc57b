using UnityEngine;

public class TitleScreenButton : BaseButton {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Lets the controller's Fire2 button act as a release on this button.
        if (Input.GetButtonDown("Fire2"))
        {
            OnPressRelease();
        }
	}

    public override void OnPressRelease()
    {
        Application.LoadLevel("Init");
    }
}
