using UnityEngine;

public class FrontEndButton : BaseButton {

    public bool QuickPress = true;

    // Use this for initialization
    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        // While Fire1 is held, this is called every frame until the FrontEnd scene loads.
        if (QuickPress && Input.GetButton("Fire1"))
        {
            OnPressRelease();
        }	
	}

    public override void OnPressRelease()
    {
        Application.LoadLevel("FrontEnd");
    }
}
