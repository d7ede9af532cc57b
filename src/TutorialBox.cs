/*
 * Word-wraps a tutorial message into a TextMesh and shows it as a modal box that pauses the game.
 * ActivateTutorial freezes time and shows the box; while it is active, Update keeps the player
 * locked and the fade plane darkened, and a click after more than two seconds hides everything,
 * restores time scale and unlocks the player.
 */
using UnityEngine;

public class TutorialBox : MonoBehaviour {

    public string text;
    public TextMesh textMesh;
    public GameObject FadePlane;
    float timer;
    public int CharPerLine = 20;
    private bool localActive;

	// Use this for initialization
	void Start () {
        timer = 0;
        int currentLength = 0;
        // Counts characters since the last break; once past CharPerLine, the next space gets a "
        // ** " marker, later replaced by a newline.
        for (int index = 0; index < text.Length; ++index)
        {
            currentLength++;
            if (text.IndexOf(" ** ", index) == index)
            {
                // A marker already present in the text resets the count, with -4 cancelling the
                // marker's own four characters.
                currentLength = -4;
            }

            if (currentLength > CharPerLine)
            {
                if (text[index] == ' ')
                {
                    text = text.Insert(index, " ** ");
                    currentLength = 0;
                }
            }
        }
        Debug.Log(text);
        text = text.Replace(" ** ", "\n");
	    textMesh.text = text;
	}

    bool notPressing;

    public void ActivateTutorial()
    {
        localActive = true;
        gameObject.SetActive(true);
        Debug.Log("activating");
        Time.timeScale = 0;
    }

    public bool IsTutorialActive()
    {
        return localActive;
    }


    void Update()
    {
        if (localActive)
        {
            if (!Input.GetMouseButtonDown(0))
            {
                notPressing = true;
            }
            FindObjectOfType<CharacterController2D>().Lock();
            Color lightcolour = new Color(0, 0, 0,0.75f);
            FadePlane.SetActive(true);
            FadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0", lightcolour); 
            // Time.timeScale is zero while the box shows, so the timer advances with
            // MenuTime.deltaTime.
            timer += MenuTime.deltaTime; 
            // Closing needs more than two seconds on the timer and at least one earlier frame
            // without a click-down.
            if (Input.GetMouseButtonDown(0) && timer > 2 && notPressing)
            {
                localActive = false;
                lightcolour = new Color(1, 1, 1,0);
                FadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0", lightcolour);
                FadePlane.SetActive(false);
                Time.timeScale = 1;
                gameObject.SetActive(false);
                FindObjectOfType<CharacterController2D>().UnLock();
            }
        }
    }
}
