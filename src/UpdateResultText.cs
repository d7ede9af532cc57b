using UnityEngine;

public class UpdateResultText : MonoBehaviour
{
	void Start()
	{
		
	}

	void Update()
	{
		if(GameGlobals.subMode == GameGlobals.SubGameMode.eWin)
		{
			// Any sub-mode other than eWin is shown as a fail.
			GetComponent<TextMesh>().text = "Well Done!\nCompletion Time: " + Mathf.FloorToInt(GameGlobals.gameTime);
		}
		else
		{
			GetComponent<TextMesh>().text = "You failed!";
		}
	}
}
